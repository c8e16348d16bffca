/*
 * Builds an in-app store screen for stage unlocks. It shows a static backdrop of stage-select
 * images and a zooming container with the store background, a return button and a five-item grid.
 * OnUpdate drives the zoom animation. It also steps UpdateDialog, a state machine that asks the
 * InAppPurchaseDialog first for product info and then for ticket info, waiting out each request
 * through dialogIsBusy. Tapping an unpurchased item opens a PurchaseDialog whose confirm calls
 * OnPurchase. When the purchase finishes, CheckActionResult compares ticket state before and
 * after, records the stage through OptionManager and shows a thank-you message. OnHidden disposes
 * the images and dialogs and saves the user info.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Services;
using Sce.PlayStation.Core.Environment;

namespace Torrifen
{
	public class StoreScene : Scene
	{
		/// <summary>
		/// State for the zoom of storeBase: OnUpdate adds addScaleRate to scaleRate each frame
		/// while isScaling is set, and the sign of addScaleRate decides between growing and
		/// shrinking.
		/// </summary>
		bool isScaling = false;
		float scaleRate = 0.0f;
		float addScaleRate=0.0f;
		/// <summary>
		/// Makes OnShowing call StartItemRequest only once, even if the scene is shown again.
		/// </summary>
		bool isInitialized=false;
		/// <summary>
		/// Index into dialog.ProductList for the item being bought, or null when no purchase is
		/// pending; OnPurchase returns early on null.
		/// </summary>
		int? productId = null;
		const float DefaultBtnWidth = 77;
		const float DefaultBtnHeight = 80;

		/// <summary>
		/// Blocks a second PurchaseDialog while one is open; OnPurchaseDialogHidden clears it.
		/// </summary>
		bool selected=false;
		/// <summary>
		/// ItemNum of the chosen item, which is its list Index plus one; it is also the stage
		/// number passed to OptionManager.SetPurchasedStage.
		/// </summary>
		int selectedItem = 0;
		ImageBox StoreImage;
		GridListPanel ItemList;
		Button button;
		LayoutOrientation _currentLayoutOrientation = LayoutOrientation.Horizontal;

		ContainerWidget storeBG;
		ContainerWidget storeBase;
		InAppPurchaseDialog dialog;
		/// <summary>
		/// Snapshot taken by CheckActionStart just before a purchase; CheckActionResult compares
		/// the product's ticket state against it.
		/// </summary>
		InAppPurchaseCommand actionCommand;
		string actionLabel;
		bool actionTicketIsOk;
		int actionTicketCount;
		/// <summary>
		/// True while an asynchronous dialog request runs; UpdateDialog does nothing else until
		/// dialog.State leaves Running.
		/// </summary>
		bool dialogIsBusy;
		DialogSequence dialogSequence;
		PurchaseDialog purchaseDialog;
		UserBasicInfo userBasicInfo;

		void InitializeWidget()
		{
			InitializeWidget(LayoutOrientation.Horizontal);
		}
		/// <summary>
		/// Creates the store image, grid list and text button, adds them to RootWidget, then
		/// applies the layout and label. The constructor later replaces the grid's item creator
		/// with OnCreateItem.
		/// </summary>
		void InitializeWidget(LayoutOrientation orientation)
		{
			StoreImage = new ImageBox();
			StoreImage.Name = "StoreImage";
			ItemList = new GridListPanel(GridListScrollOrientation.Vertical);
			ItemList.Name = "ItemList";
			button = new Button();
			button.Name = "button";
			this.StoreImage.Image = null;
			this.StoreImage.ImageScaleType = ImageScaleType.AspectInside;

			this.ItemList.ScrollBarVisibility = ScrollBarVisibility.ScrollableVisible;
			this.ItemList.SetListItemCreator(StoreItem.Creator);
			this.button.TextColor = Util.color(0,0,0,255);
			this.button.TextFont = new UIFont(FontAlias.System,25,FontStyle.Regular);


			this.RootWidget.AddChildLast(this.StoreImage);
			this.RootWidget.AddChildLast(this.ItemList);
			this.RootWidget.AddChildLast(this.button);

			SetWidgetLayout(orientation);
			UpdateLanguage();
			
		}
		/// <summary>
		/// Vertical swaps the design width and height and transposes the positions and sizes used
		/// in the horizontal case; the orientation is stored for onShowing and onShown.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation)
			{
			case LayoutOrientation.Vertical:
				this.DesignWidth = UISystem.GraphicsContext.Screen.Height;
				this.DesignHeight = UISystem.GraphicsContext.Screen.Width;
				this.StoreImage.SetPosition(Util.offsetY + 0.0f,Util.offsetX + 0.0f);
				this.StoreImage.SetSize(Util.baseHeight * Util.renderScale,Util.baseWidth * Util.renderScale);
				this.StoreImage.Anchors = Anchors.None;
				this.StoreImage.Visible = true;
				this.ItemList.SetPosition(Util.offsetY + 282.0f * Util.renderScale,Util.offsetX + 142.0f * Util.renderScale);
				this.ItemList.SetSize(258.0f * Util.renderScale,1025.0f * Util.renderScale);
				this.ItemList.Anchors = Anchors.None;
				this.ItemList.Visible = true;
				this.ItemList.ItemWidth = 129.0f * Util.renderScale;
				this.ItemList.ItemHeight = 200.0f * Util.renderScale;
				this.button.SetPosition(Util.offsetX + 602.0f * Util.renderScale,Util.offsetX + 326.0f * Util.renderScale);
				this.button.SetSize(56.0f * Util.renderScale,627.0f * Util.renderScale);
				this.button.Anchors = Anchors.None;
				this.button.Visible = true;
				break;

			case LayoutOrientation.Horizontal:
			default:
				this.DesignWidth = UISystem.GraphicsContext.Screen.Width;
				this.DesignHeight = UISystem.GraphicsContext.Screen.Height;
				this.StoreImage.SetPosition(Util.offsetX + 0.0f,Util.offsetY + 0.0f);
				this.StoreImage.SetSize(Util.baseWidth * Util.renderScale,Util.baseHeight * Util.renderScale);
				this.StoreImage.Anchors = Anchors.None;
				this.StoreImage.Visible = true;
				this.ItemList.SetPosition(Util.offsetX + 100.0f * Util.renderScale,Util.offsetY + 200.0f * Util.renderScale);
				this.ItemList.SetSize(1280.0f * Util.renderScale,800.0f * Util.renderScale);
				this.ItemList.Anchors = Anchors.None;
				this.ItemList.Visible = true;
				this.ItemList.ItemWidth = 231 * Util.renderScale;
				this.ItemList.ItemHeight = 150 * Util.renderScale;
				this.button.SetPosition(Util.offsetX + 326.0f * Util.renderScale,Util.offsetX + 602.0f * Util.renderScale);
				this.button.SetSize(627.0f * Util.renderScale,56.0f * Util.renderScale);
				this.button.Anchors = Anchors.None;
				this.button.Visible = true;
				break;
			}
			_currentLayoutOrientation = orientation;
		}
		/// <summary>
		/// Sets a fixed label whatever the system language; the constructor hides this button
		/// anyway.
		/// </summary>
		public void UpdateLanguage()
		{
				this.button.Text="まとめ";
		}

		void onShowing (object sender, EventArgs e)
		{
            switch (_currentLayoutOrientation)
            {
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			default:
				break;
			}
		}
		void onShown (object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Order matters here: the select-screen backdrop is added before storeBase, so storeBase,
		/// added last, draws above it.
		/// </summary>
		public StoreScene ()
		{
			InitializeWidget();

			float sw = UISystem.GraphicsContext.Screen.Width;
			float sh = UISystem.GraphicsContext.Screen.Height;


			createSelectScene();
			
			this.storeBase = new ContainerWidget();
			this.storeBase.SetSize(UISystem.GraphicsContext.Screen.Width,UISystem.GraphicsContext.Screen.Height);
			this.storeBase.SetPosition(0,0);
			this.RootWidget.AddChildLast(this.storeBase);
			// The scale starts at zero, so the store panel is invisible at first and grows by 0.1
			// per update, reaching full size after roughly ten frames.
			this.scaleRate=0.0f;
			this.addScaleRate=0.1f;
			this.storeBase.SetPosition(sw/2,sh/2);
			this.storeBase.PivotType = PivotType.MiddleCenter;
			var t = Matrix4.Translation(new Vector3(sw/2,sh/2,0));
			var s = Matrix4.Scale(new Vector3(this.scaleRate,this.scaleRate,0));
			// Translation times scale, with the pivot centred, makes the zoom grow out of the
			// middle of the screen.
			this.storeBase.Transform3D = t * s;
			isScaling = true;
			StoreImage.Image = new ImageAsset(Util.name("/Application/assets/game_store_bg.png"));
			this.storeBase.AddChildLast(StoreImage);

			Button btnSelectReturn = new Button ();
			btnSelectReturn.Text ="";
			btnSelectReturn.Style=ButtonStyle.Custom;
			btnSelectReturn.CustomImage = new CustomButtonImageSettings ();
			btnSelectReturn.SetPosition(Util.offsetX+1143.0f*Util.renderScale,Util.offsetY+53.0f*Util.renderScale);
			btnSelectReturn.SetSize(DefaultBtnWidth*Util.renderScale,DefaultBtnHeight*Util.renderScale);
			btnSelectReturn.Anchors = Anchors.None;
			// Leaves the store by building a new SelectScene with a cross-fade.
			btnSelectReturn.ButtonAction += (sender, e) => {
				SelectScene scene = new SelectScene(false);
				UISystem.SetScene(scene, new CrossFadeTransition());
			};
			btnSelectReturn.Visible = true;
			this.storeBase.AddChildLast(btnSelectReturn);

			ItemList.ItemHorizontalGap = 5;
			ItemList.SnapScroll = true;
			// These callbacks replace the StoreItem.Creator set in InitializeWidget, so the list
			// builds placeholders and then fills them through OnUpdateItem.
			ItemList.SetListItemCreator(OnCreateItem);
			ItemList.SetListItemUpdater(OnUpdateItem);
			ItemList.BackgroundColor = Util.color(255,153,255,0);
			ItemList.EnabledChildrenAnchors = true;
			this.storeBase.AddChildLast(ItemList);

			button.Visible = false;
			isInitialized=false;
			userBasicInfo = new UserBasicInfo();
			// Leaves dialogSequence at Stop; OnShown switches it to Start to begin fetching store
			// data.
			InitializeDialog();
		}

		/// <summary>
		/// The dialog state machine runs before the animation step, once per frame.
		/// </summary>
		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate(elapsedTime);
			UpdateDialog();
			float sw = UISystem.GraphicsContext.Screen.Width;
			float sh = UISystem.GraphicsContext.Screen.Height;
			if (this.isScaling){
				this.scaleRate += this.addScaleRate;
				// Ends the animation when growth reaches 1, shrinking reaches 0, or the rate is
				// zero, then clamps to the end value. For example, 0.9 + 0.1 gives 1.0, which is
				// clamped to 1.0 and stops.
				if (this.addScaleRate > 0 && this.scaleRate >= 1.0f || this.addScaleRate < 0 && this.scaleRate <= 0 || this.addScaleRate==0){
					this.scaleRate = (this.addScaleRate < 0) ? 0.0f : 1.0f;
					this.isScaling = false;
				}
				var t = Matrix4.Translation(new Vector3(sw/2,sh/2,0));
				var s = Matrix4.Scale(new Vector3(this.scaleRate,this.scaleRate,0));
				this.storeBase.Transform3D = t * s;
			}
		}
		/// <summary>
		/// Starts the purchase data fetch only once the scene is on screen.
		/// </summary>
		protected override void OnShown()
		{
			base.OnShown();
			dialogSequence = DialogSequence.Start;
		}
		/// <summary>
		/// Releases images, the list and the dialogs when leaving. purchaseDialog is null-checked
		/// because it only exists after an item was tapped.
		/// </summary>
		protected override void OnHidden()
		{
			base.OnHidden();
			StoreImage.Image.UnloadFromCache();
			StoreImage.Image.Dispose();
			StoreImage.Dispose();
			ImageAsset.UnloadFromCache("/Application/assets/moregame_stage1.png");
			ItemList.Dispose();
			dialog.Dispose();
			if(purchaseDialog!=null)purchaseDialog.Dispose();
			userBasicInfo.save();
		}

		/// <summary>
		/// Requests the list items once; the list then calls OnCreateItem and OnUpdateItem for each
		/// of the five items.
		/// </summary>
		protected override void OnShowing()
		{
			base.OnShowing();
			if(!isInitialized){
				this.ItemList.ItemVerticalGap = 0;
				this.ItemList.StartItemRequest();
				isInitialized=true;
			}
		}
		/// <summary>
		/// Draws a non-interactive copy of the stage-select screen behind the store. It shows five
		/// stage images, each locked or unlocked according to OptionManager, plus three more
		/// images.
		/// </summary>
		void createSelectScene (){
			this.storeBG = new ContainerWidget();
			this.storeBG.SetSize (UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
			this.storeBG.SetPosition(0,0);
			this.RootWidget.AddChildLast(this.storeBG);

			ImageBox bgImage = new ImageBox ();
			bgImage.Image = new ImageAsset (Util.name ("/Application/assets/top/stageselect_bg.png"));
			bgImage.ImageScaleType = ImageScaleType.AspectInside;
			bgImage.SetPosition(Util.offsetX+0.0f,Util.offsetY+0.0f);
			bgImage.SetSize(Util.baseWidth * Util.renderScale,Util.baseHeight * Util.renderScale);

			this.storeBG.AddChildLast (bgImage);


			for (int i = 0; i < 5; i++) {
				
				bool isStagePurchased = OptionManager.IsPurchasedStage (i + 1);
				string imageName = "";
				if (isStagePurchased) {
					imageName = "/Application/assets/top/button_stage" + (i + 1) + ".png";
				} else {
					imageName = "/Application/assets/top/button_stage" + (i + 1) + "_lock.png";
				}
				ImageBox btnItem = new ImageBox ();
				btnItem.Image = new ImageAsset (Util.name (imageName));
				btnItem.ImageScaleType = ImageScaleType.AspectInside;
				btnItem.SetPosition(Util.offsetX+130.0f*Util.renderScale,Util.offsetY+282.0f*Util.renderScale);
				btnItem.SetSize(200.0f*Util.renderScale,129.0f*Util.renderScale);
				// Spreads the stages in a row. With renderScale 1 and i = 2, X becomes offsetX +
				// 130 + (200 + 5) × 2 = offsetX + 540.
				btnItem.X += (btnItem.Width + 5.0f * Util.renderScale) * i;
				this.storeBG.AddChildLast (btnItem);
			}

			ImageBox aboutImage = new ImageBox ();
			aboutImage.Image = new ImageAsset (Util.name ("/Application/assets/top/button_about.png"));
			aboutImage.ImageScaleType = ImageScaleType.AspectInside;
			aboutImage.SetPosition(Util.offsetX+360.0f*Util.renderScale,Util.offsetY+440.0f*Util.renderScale);
			aboutImage.SetSize(158.0f*Util.renderScale,54.0f*Util.renderScale);
			this.storeBG.AddChildLast (aboutImage);

			ImageBox helpImage = new ImageBox ();
			helpImage.Image = new ImageAsset (Util.name ("/Application/assets/top/button_help.png"));
			helpImage.ImageScaleType = ImageScaleType.AspectInside;
			helpImage.SetPosition(Util.offsetX+560.0f*Util.renderScale,Util.offsetY+440.0f*Util.renderScale);
			helpImage.SetSize(158.0f*Util.renderScale,54.0f*Util.renderScale);
			this.storeBG.AddChildLast (helpImage);

			ImageBox optionImage = new ImageBox ();
			optionImage.Image = new ImageAsset (Util.name ("/Application/assets/top/button_option.png"));
			optionImage.ImageScaleType = ImageScaleType.AspectInside;
			optionImage.SetPosition(Util.offsetX+760.0f*Util.renderScale,Util.offsetY+440.0f*Util.renderScale);
			optionImage.SetSize(158.0f*Util.renderScale,54.0f*Util.renderScale);
			this.storeBG.AddChildLast (optionImage);
		}
		public void SetItemCount(int count)
        {
            // Assigns only on change, so an equal count does not reset the list.
            if (ItemList.ItemCount != count) ItemList.ItemCount = count;
        }
		private void InitializeDialog()
		{
			dialog = new InAppPurchaseDialog();
			dialogSequence = DialogSequence.Stop;

			SetItemCount(5);
		}
		/// <summary>
		/// A non-OK result shows an error whose Hidden handler returns to SelectScene. Otherwise
		/// Start fetches product info, then ticket info, each on its own busy cycle. Once both are
		/// complete it evaluates any pending action and moves to Ready. Action waits for the
		/// purchase, then evaluates it, or goes back to Start to fetch again if ticket info was
		/// cleared.
		/// </summary>
		private void UpdateDialog()
		{
			bool actionIsComplete = false;

			// Turns the end of a running request into a one-frame actionIsComplete signal for the
			// states below.
			if (dialogIsBusy)
			{
				if (dialog.State == CommonDialogState.Running) return;
				dialogIsBusy = false;
				actionIsComplete = true;
			}

			switch (dialogSequence)
			{
			case DialogSequence.Start:
				if (actionIsComplete)
				{
					if (dialog.Result != CommonDialogResult.OK)
					{
						string mes;
						// Any language other than "ja-JP" gets the English message.
						if(Sce.PlayStation.Core.Environment.SystemParameters.Language != "ja-JP"){
							mes = "Download failed. Try again somewhere with a better signal.";
						}else{
							mes = "利用できません。通信状態を確認してください。";
						}
						var storeMessage = new StoreMessage(mes);
						storeMessage.Hidden += (sender, e) => {
							if(purchaseDialog!=null)
							{
								purchaseDialog.Hide();
								purchaseDialog.Dispose();
							}
							SelectScene scene = new SelectScene(false);
							UISystem.SetScene(scene, new CrossFadeTransition());
						};
						dialogSequence = DialogSequence.Stop;
						break;
					}
				}

				if (!dialog.IsProductInfoComplete)
				{
					dialog.GetProductInfo();
					dialogIsBusy = true;
				}
				else if (!dialog.IsTicketInfoComplete)
				{
					dialog.GetTicketInfo();
					dialogIsBusy = true;
				}
				else
				{
					CheckActionResult();
					dialogSequence = DialogSequence.Ready;
				}
				break;
			case DialogSequence.Stop:
				break;
			case DialogSequence.Ready:
				UpdateItems();
				break;
			case DialogSequence.Action:
				if (actionIsComplete)
				{
					if (dialog.IsTicketInfoComplete)
					{
						CheckActionResult();
						dialogSequence = DialogSequence.Ready;
					}
					else
					{
						dialogSequence = DialogSequence.Start;
					}
				}
				break;
			}
		}
        public ListPanelItem OnCreateItem()
        {
			// ItemNum 0 marks a placeholder that OnClickItem ignores until OnUpdateItem fills it
			// in.
			return new StoreItem(OnClickItem)
			{
                ItemNum = 0,
                ItemName = "Comming Soon",
                ItemPrice = "",
                ItemPurchase = false,
                ItemImage = new ImageAsset (Util.name ("/Application/assets/moregame_stage1.png"))
			};
        }
        /// <summary>
        /// The tap arrives from the ImageBox inside a StoreItem. Placeholders, bought items and
        /// taps while a dialog is open are ignored.
        /// </summary>
        public void OnClickItem(object sender, EventArgs e)
        {
			var btnStore = sender as ImageBox;
			var item = btnStore.Parent as StoreItem;
			if (item.ItemNum == 0 || item.ItemPurchase || this.selected) return;
			this.selected = true;
			// Index 0 is the free stage, so the products start at list index 1. For example, Index
			// 3 gives productId 2 and selectedItem 4.
			this.productId = item.Index-1;
			this.selectedItem=item.ItemNum;
			purchaseDialog = new PurchaseDialog (OnPurchase);
            purchaseDialog.SetImage(item.ItemNum);
			purchaseDialog.Hiding += OnPurchaseDialogHiding;
			purchaseDialog.Hidden += OnPurchaseDialogHidden;
            purchaseDialog.Show();
        }
        /// <summary>
        /// Index 0 becomes a free "Stage1" with price "0", already owned. Every other index reads
        /// dialog.ProductList[Index − 1], and ItemNum is always Index + 1.
        /// </summary>
        public void OnUpdateItem(ListPanelItem item)
        {
            var i = item as StoreItem;
			if (item.Index > 0) {
				var product = dialog.ProductList [item.Index - 1];
				i.ItemImage.Dispose ();
				i.ItemNum = item.Index + 1;
				i.ItemName = product.Name;
				i.ItemPrice = product.Price;
				i.ItemPurchase = product.IsTicketValid ? true : false;
				i.ItemImage = new ImageAsset (Util.name ("/Application/assets/moregame_stage" + (item.Index + 1) + ".png"));
			} else {
                i.ItemImage.Dispose();
                i.ItemNum = item.Index+1;
				i.ItemName = "Stage"+(item.Index+1);
				i.ItemPrice = "0";
				i.ItemPurchase = true;
				i.ItemImage = new ImageAsset (Util.name ("/Application/assets/moregame_stage"+(item.Index+1)+".png"));
			}
			// The first two items sit in a top row at X 296 and 547. The rest go in a second row
			// from X 175, so Index 4 lands at X 175 + 2 × 251 = 677, scaled by renderScale.
			if (item.Index < 2) {
				i.X = (296.0f + item.Index * 251.0f) * Util.renderScale;
				i.Y = 42 * Util.renderScale;
			}else{
				i.X = (175.0f + (item.Index-2) * 251.0f) * Util.renderScale;
				i.Y = 222 * Util.renderScale;
			}
		}
		/// <summary>
		/// Runs every frame in Ready. It skips the free item 0 and copies name, price and, for
		/// Unlimited tickets, ownership from the matching product. A newly valid ticket is saved as
		/// stage i + 1, which matches ItemNum.
		/// </summary>
		private void UpdateItems()
		{

			if (dialog.IsProductInfoComplete && dialog.IsTicketInfoComplete)
			{
				int count = ItemList.ItemCount;
				for (int i = 0; i < count; ++i)
				{
					if (i == 0)
					{
						continue;
					}
					
					var product = dialog.ProductList[i-1];
					var item = ItemList.GetListItem(i) as StoreItem;
					item.ItemName = product.Name;
					item.ItemPrice = product.Price;
					if (product.TicketType == InAppPurchaseTicketType.Unlimited)
					{
						item.ItemPurchase = (product.IsTicketValid) ? true : false;
						if(item.ItemPurchase && !OptionManager.IsPurchasedStage(i+1))
						{
							OptionManager.SetPurchasedStage(i+1, item.ItemPurchase);
						}
					}
				}
			}
		}
		/// <summary>
		/// Starts the store purchase, switches to Action and sets busy so UpdateDialog waits for
		/// it. CheckActionStart then records the before-state. An exception is reported through a
		/// StoreMessage instead of escaping.
		/// </summary>
		public void OnPurchase(object sender, EventArgs e)
		{
			try
			{
				if (!this.productId.HasValue) 
					return;
				dialog.Purchase(dialog.ProductList[productId.Value].Label);
				dialogSequence = DialogSequence.Action;
				dialogIsBusy = true;

				CheckActionStart();
			}
			catch (Exception ex)
			{
				var storeMessage = new StoreMessage(ex);
			}
		}

		public void OnPurchaseDialogShowing (object sender, EventArgs e)
		{
			var item = ItemList.GetListItem (selectedItem-1);
			var i = item as StoreItem;
			i.ItemImage = new ImageAsset (Util.name ("/Application/assets/moregame_stage" +selectedItem + ".png"));
		}
		/// <summary>
		/// selectedItem − 1 equals the chosen item's Index, so this reloads that item's image.
		/// </summary>
		public void OnPurchaseDialogHiding (object sender, EventArgs e)
		{
			var item = ItemList.GetListItem (selectedItem-1);
			var i = item as StoreItem;
			i.ItemImage = new ImageAsset (Util.name ("/Application/assets/moregame_stage" +selectedItem + ".png"));
		}
		/// <summary>
		/// Clears the selection so another item can be tapped.
		/// </summary>
		public void OnPurchaseDialogHidden (object sender, EventArgs e)
		{
			purchaseDialog.Dispose();
			this.selected = false;
			this.productId = null;
		}
		/// <summary>
		/// Needs productId to be set; OnPurchase checks it before calling this.
		/// </summary>
		private void CheckActionStart()
		{
			var product = dialog.ProductList[productId.Value];
			actionCommand = dialog.Command;
			actionLabel = product.Label;
			actionTicketIsOk = product.IsTicketValid;
			actionTicketCount = product.ConsumableTicketCount;
		}
		/// <summary>
		/// Resets the command before evaluating, so each purchase is evaluated once, and a call
		/// with no pending command does nothing.
		/// </summary>
		private void CheckActionResult()
		{
			var command = actionCommand;
			actionCommand = InAppPurchaseCommand.None;
			if (command == InAppPurchaseCommand.None) return;

			var product = dialog.ProductList[actionLabel];

			bool valueIsCount = (product.TicketType == InAppPurchaseTicketType.Consumable);

			// Consumable tickets compare counts, and other tickets compare 1 for valid against 0
			// for invalid.
			int beforeValue = actionTicketIsOk
                 ? (valueIsCount ? actionTicketCount : 1)
				 : 0;

			int afterValue = product.IsTicketValid
				? (valueIsCount ? product.ConsumableTicketCount : 1)
				: 0;

			bool restore = (command == InAppPurchaseCommand.Purchase);

            // For an Unlimited ticket that was invalid before (0) and valid after (1), a purchase
            // gives 1 − 0 = 1. That shows the thank-you message and records the stage as
            // purchased.
            int changedValue = restore ? (afterValue - beforeValue) : (beforeValue - afterValue);
            if (changedValue > 0)
            {
					if(restore){
						OnPurchased(product, OnPurchasedClose);
						OptionManager.SetPurchasedStage(selectedItem, true);
					}
            }
        }
        /// <summary>
        /// English text unless the language is "ja-JP"; the Japanese text includes the product
        /// name.
        /// </summary>
        public void OnPurchased(InAppPurchaseProduct product, EventHandler<DialogEventArgs> OnClose = null)
		{
			if(Sce.PlayStation.Core.Environment.SystemParameters.Language != "ja-JP"){
				var storeMessage = new StoreMessage("Thank you for your purchase.", OnClose);
			}else{
				var storeMessage = new StoreMessage("\""+product.Name + "\" を購入しました。", OnClose);
			}
		}
		/// <summary>
		/// Hiding the purchase dialog raises its Hidden event, which resets the selection.
		/// </summary>
		public void OnPurchasedClose(object sender, DialogEventArgs d){
			this.purchaseDialog.Hide();

		}

		/// <summary>
		/// Stop is idle, Start fetches product and ticket info, Ready refreshes the items each
		/// frame, and Action waits for a purchase to finish.
		/// </summary>
		enum DialogSequence
		{
			Stop,
			Start,
			Ready,
			Action,
		}
	}

}
