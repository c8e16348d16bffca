/*
 * A full-screen purchase dialog that shows one stage picture with two touch areas over it. The
 * purchase button runs the caller's handler, and the close button hides the dialog. The
 * constructor builds and lays out the widgets and then styles both buttons. SetImage swaps in the
 * picture for a given stage number, and ReleaseImage frees it, including on disposal. Layout
 * positions are base-resolution numbers multiplied by Util.renderScale and shifted by the screen
 * offsets.
 */
using System;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Imaging;

namespace Torrifen
{
	public class PurchaseDialog : Sce.PlayStation.HighLevel.UI.Dialog
	{
		private ImageBox ImageBox_1;
		private Button PurchaseButton;
		private Button fadeButton;
		/// <summary>
		/// The orientation last applied by SetWidgetLayout, which the showing and shown handlers
		/// read.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;

		private const Single DefaultBtnWidth = 77.0f;
		private const Single DefaultBtnHeight = 80.0f;

		void InitializeWidget ()
		{
			// Lays out the widgets using the enum's zero value as the orientation.
			InitializeWidget (default(LayoutOrientation));
		}

		void InitializeWidget (LayoutOrientation orientation)
		{
			ImageBox_1 = new ImageBox ();
			ImageBox_1.Name = "ImageBox_1";
			PurchaseButton = new Button ();
			PurchaseButton.Name = "PurchaseButton";
			fadeButton = new Button ();
			fadeButton.Name = "fadeButton";

			ImageBox_1.Image = null;
			ImageBox_1.ImageScaleType = Sce.PlayStation.HighLevel.UI.ImageScaleType.Center;
			PurchaseButton.TextColor = Util.color (0, 0, 0, 255);
			PurchaseButton.TextFont = new UIFont (Sce.PlayStation.Core.Imaging.FontAlias.System, 25, FontStyle.Regular);
			fadeButton.TextColor = Util.color (0, 0, 0, 255);
			fadeButton.TextFont = new UIFont (Sce.PlayStation.Core.Imaging.FontAlias.System, 25, FontStyle.Regular);
			this.BackgroundStyle = Sce.PlayStation.HighLevel.UI.DialogBackgroundStyle.Custom;
			this.CustomBackgroundImage = null;
			this.CustomBackgroundNinePatchMargin = new NinePatchMargin (34, 34, 34, 34);
			// An alpha of 0 makes the custom background colour fully transparent, and no
			// background image is set.
			this.CustomBackgroundColor = Util.color (250, 125, 125, 0);


			this.AddChildLast (ImageBox_1);
			this.AddChildLast (PurchaseButton);
			this.AddChildLast (fadeButton);
			// Layout must run after the children are added, because it positions each of them.
			SetWidgetLayout (orientation);
			UpdateLanguage ();
		}

		//Setup widget layout
		public void SetWidgetLayout (LayoutOrientation orientation)
		{
			switch (orientation) {
			// Vertical swaps the screen's width and height and uses offsetY for x and offsetX for
			// y. It has its own base coordinates for the two buttons.
			case LayoutOrientation.Vertical:
				this.SetPosition (0.0f, 0.0f);
				this.SetSize (UISystem.GraphicsContext.Screen.Height, UISystem.GraphicsContext.Screen.Width);
				this.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;

				ImageBox_1.SetPosition (Util.offsetY + 0.0f, Util.offsetX + 0.0f);
				ImageBox_1.SetSize (Util.baseHeight * Util.renderScale, Util.baseWidth * Util.renderScale);
				ImageBox_1.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;
				ImageBox_1.Visible = true;

				PurchaseButton.SetPosition (Util.offsetY + 459.0f*Util.renderScale, Util.offsetX + 861.0f*Util.renderScale);
				PurchaseButton.SetSize (183.0f*Util.renderScale, 341.0f*Util.renderScale);
				PurchaseButton.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;
				PurchaseButton.Visible = true;

				fadeButton.SetPosition (Util.offsetY + 59.0f*Util.renderScale, Util.offsetX + 1133.0f*Util.renderScale);
				fadeButton.SetSize (DefaultBtnHeight*Util.renderScale, 86.0f * Util.renderScale);
				fadeButton.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;
				fadeButton.Visible = true;
				break;
			// Horizontal fills the screen at its native width and height. For example, the
			// purchase button sits at base (630, 400) with size 341 by 233, each value scaled by
			// renderScale.
			case LayoutOrientation.Horizontal:
			{
				this.SetPosition (0.0f, 0.0f);
				this.SetSize (UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
				this.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;

				ImageBox_1.SetPosition (Util.offsetX + 0.0f, Util.offsetY + 0.0f);
				ImageBox_1.SetSize (Util.baseWidth*Util.renderScale, Util.baseHeight*Util.renderScale);
				ImageBox_1.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;
				ImageBox_1.Visible = true;

				PurchaseButton.SetPosition (Util.offsetX + 630.0f * Util.renderScale, Util.offsetY + 400.0f*Util.renderScale);
				PurchaseButton.SetSize (341.0f*Util.renderScale, 233.0f*Util.renderScale);
				PurchaseButton.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;
				PurchaseButton.Visible = true;

				fadeButton.SetPosition (Util.offsetX + 1140.0f * Util.renderScale, Util.offsetY + 53.0f*Util.renderScale);
				fadeButton.SetSize (86.0f*Util.renderScale, DefaultBtnHeight*Util.renderScale);
				fadeButton.Anchors = Sce.PlayStation.HighLevel.UI.Anchors.None;
				fadeButton.Visible = true;
				break;
			}
			}
			_currentLayoutOrientation = orientation;
		}

		public void UpdateLanguage ()
		{
		}

		void onShowing(object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			}
		}

		void onShown(object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			}
		}

		public PurchaseDialog (EventHandler<TouchEventArgs> PurchaseClick = null) : base (null, null)
		{
			InitializeWidget ();
			// Touches outside the dialog do not close it, so it closes only through the close
			// button or through the caller.
			this.HideOnTouchOutside = false;
			fadeButton.Text = "";
			// Both buttons get empty text and a custom style whose image settings are left at
			// their defaults in this code.
			fadeButton.Style = Sce.PlayStation.HighLevel.UI.ButtonStyle.Custom;
			fadeButton.CustomImage = new CustomButtonImageSettings ();
			fadeButton.ButtonAction += (sender, e) => {
				this.Hide ();
			};
			PurchaseButton.Text = "";
			PurchaseButton.Style = Sce.PlayStation.HighLevel.UI.ButtonStyle.Custom;
			PurchaseButton.CustomImage = new CustomButtonImageSettings ();
			// Without a handler, the purchase button is still added but does nothing when pressed.
			if (PurchaseClick != null) {
				PurchaseButton.ButtonAction += new EventHandler<TouchEventArgs> (PurchaseClick);
			}
		}

		protected override void DisposeSelf ()
		{
			this.ReleaseImage ();
		}

		public void SetImage(int number)
		{
			// The previous picture is released first, so repeated calls do not keep old images in
			// the cache.
			this.ReleaseImage ();
			ImageBox_1.Image = new ImageAsset (Util.name ("/Application/assets/game_store_purchase_stage"+number+".png"));
		}

		public void ReleaseImage()
		{
			// Does nothing when no image has been set.
			if (ImageBox_1 != null && ImageBox_1.Image != null) {
				ImageBox_1.Image.UnloadFromCache ();
				ImageBox_1.Image.Dispose ();
			}
		}
	}
}
