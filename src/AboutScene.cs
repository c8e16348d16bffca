/*
 * Shows an about screen over a still picture of the stage-select menu, with a panel that pops in
 * from the screen center and two touch areas that open either a scrollable policy text or a
 * centered contact text. The constructor builds every widget up front; SetDetailScene swaps which
 * panel is visible and reads the text files each time it is called; the back button either returns
 * from the detail view or leaves for SelectScene. OnUpdate grows the panel's scale from 0 to 1 by
 * 0.1 per frame. OnHidden disposes the widgets and unloads both image assets held in fields, so
 * the scene is not reused afterwards.
 */
using System;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class AboutScene : Scene
	{
		/// <summary>
		/// Tells SetDetailScene which text to load and which widget to show.
		/// </summary>
		private enum Type
		{
			Policy,
			Contact,
		}

		/// <summary>
		/// Holds the non-interactive copy of the select screen built by createSelectScene.
		/// </summary>
		private ContainerWidget		aboutBG;
		/// <summary>
		/// Main panel; its Transform3D is rewritten during the pop-in, and it is hidden while the
		/// detail view is open.
		/// </summary>
		private ContainerWidget 	aboutBase;
		private ImageBox 			aboutImage;
		private Button 				backButton;
		private Button 				policyButton;
		private Button 				contactButton;

		/// <summary>
		/// Detail panel; it starts hidden and is not scaled by the pop-in.
		/// </summary>
		private ContainerWidget 	aboutDetailBase;
		private ImageBox 			aboutDetailImage;
		private ScrollPanel 		scroll;
		private Label 				agreementLabel1;
		private Label 				agreementLabel2;
		private Label 				policyLabel;
		private Label 				contactLabel;
		/// <summary>
		/// Read by the back button to decide between closing the detail view and leaving the scene.
		/// </summary>
		private bool 				isDetail;
		private bool 				isScaling = false;
		/// <summary>
		/// Current scale of aboutBase; addScaleRate is the per-frame step, and its sign picks
		/// growing (toward 1) or shrinking (toward 0).
		/// </summary>
		private float 				scaleRate = 0.0f;
		private float 				addScaleRate = 0.0f;

		/// <summary>
		/// Sizes in base layout units; each use multiplies them by Util.renderScale.
		/// </summary>
		private const float BackButtonWidth = 75.0f;
		private const float BackButtonHeight = 75.0f;
		private const float DetailButtonWidth = 605.0f;
		private const float DetailButtonHeight = 90.0f;
		private const float ScrollWidth = 720.0f;
		private const float ScrollHeight = 455.0f;

		public AboutScene ()
		{
			var width = UISystem.GraphicsContext.Screen.Width;
			var height = UISystem.GraphicsContext.Screen.Height;

			// Called before any other widget is added, so aboutBG is the first child of RootWidget
			// and everything added later sits over it.
			createSelectScene ();

			aboutBase = new ContainerWidget ();
			aboutBase.SetSize (Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			aboutBase.SetPosition (Util.offsetX + 0.0f, Util.offsetY + 0.0f);
			RootWidget.AddChildLast (aboutBase);
			scaleRate = 0.0f;
			addScaleRate = 0.1f;

			// Overrides the position set just above with the screen center; with the MiddleCenter
			// pivot the panel scales out from the middle.
			aboutBase.SetPosition(width / 2.0f, height / 2.0f);
			aboutBase.PivotType = PivotType.MiddleCenter;
			Matrix4 amatTrans = Matrix4.Translation( new Vector3(width / 2.0f, height / 2.0f, 0.0f));
			Matrix4 amatScale = Matrix4.Scale( new Vector3( scaleRate, scaleRate, 0.0f ));
			// Starts at scale 0, so the panel is not seen until OnUpdate grows it.
			aboutBase.Transform3D = amatTrans * amatScale;
			isScaling = true;

			aboutImage = new ImageBox();
			aboutImage.Image = new ImageAsset(Util.name("/Application/assets/about.png"));
			aboutImage.ImageScaleType = ImageScaleType.AspectInside;
			aboutImage.SetSize (Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			aboutImage.SetPosition (0.0f, 0.0f);
			aboutBase.AddChildLast (aboutImage);

			policyButton = new Button();
			policyButton.Style = ButtonStyle.Custom;
			policyButton.PivotType = PivotType.TopCenter;
			// With the TopCenter pivot and X at the screen's half width, the 605-unit area spans
			// 302.5 units (times renderScale) to each side of that X.
			policyButton.SetPosition (width / 2.0f, 224.0f * Util.renderScale);
			policyButton.SetSize (DetailButtonWidth * Util.renderScale, DetailButtonHeight * Util.renderScale);
			// Touching either area replaces the main panel with the detail panel; the back button
			// reverses this.
			policyButton.ButtonAction += (sender, e) =>
			{
				SetDetailScene (Type.Policy);
			};
			aboutBase.AddChildLast(policyButton);

			contactButton = new Button();
			contactButton.Style = ButtonStyle.Custom;
			contactButton.PivotType = PivotType.TopCenter;
			contactButton.SetPosition (width / 2.0f, 414.0f * Util.renderScale);
			contactButton.SetSize (DetailButtonWidth * Util.renderScale, DetailButtonHeight * Util.renderScale);
			contactButton.ButtonAction += (sender, e) =>
			{
				SetDetailScene (Type.Contact);
			};
			aboutBase.AddChildLast(contactButton);

			aboutDetailBase = new ContainerWidget ();
			aboutDetailBase.SetSize (Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			// Uses the same size and offset as aboutBase did before its position was overridden,
			// but keeps an identity transform, so it appears at once.
			aboutDetailBase.SetPosition (Util.offsetX + 0.0f, Util.offsetY + 0.0f);
			aboutDetailBase.Visible = false;
			RootWidget.AddChildLast (aboutDetailBase);

			aboutDetailImage = new ImageBox();
			aboutDetailImage.Image = new ImageAsset(Util.name("/Application/assets/about_waku.png"));
			aboutDetailImage.ImageScaleType = ImageScaleType.AspectInside;
			aboutDetailImage.SetSize (Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			aboutDetailImage.SetPosition (0.0f, 0.0f);
			aboutDetailBase.AddChildLast (aboutDetailImage);

			scroll = new ScrollPanel ();
			scroll.PivotType = PivotType.TopCenter;
			scroll.SetPosition (width / 2.0f, 134.0f * Util.renderScale);
			scroll.SetSize (ScrollWidth * Util.renderScale, ScrollHeight * Util.renderScale);
			// Alpha 0 makes the panel background transparent, so about_waku.png shows through.
			scroll.PanelColor = Util.color(0, 0, 0, 0);
			scroll.ScrollBarVisibility = ScrollBarVisibility.ScrollableVisible;
			scroll.HorizontalScroll = false;
			// Keeps content width equal to the view width, so only vertical scrolling happens;
			// PanelHeight is set later from the loaded text.
			scroll.PanelWidth = scroll.Width;
			aboutDetailBase.AddChildLast (scroll);

			// The three labels share X 0 and an empty text here; SetDetailScene fills them, sizes
			// them to their text and stacks them.
			agreementLabel1 = new Label ();
			agreementLabel1.SetPosition (0.0f, 0.0f);
			agreementLabel1.Width = scroll.Width - 10.0f;
			agreementLabel1.Font = new UIFont(FontAlias.System, 18, FontStyle.Regular);
			agreementLabel1.Text = "";
			agreementLabel1.TextColor = Util.color(0, 0, 0, 255);
			agreementLabel1.VerticalAlignment = VerticalAlignment.Top;
			// No trimming, so a long text is never cut with an ellipsis; the label's height grows
			// to TextHeight instead.
			agreementLabel1.TextTrimming = TextTrimming.None;
			scroll.AddChildLast (agreementLabel1);

			agreementLabel2 = new Label ();
			agreementLabel2.SetPosition (0.0f, 0.0f);
			agreementLabel2.Width = scroll.Width - 10.0f;
			agreementLabel2.Font = new UIFont(FontAlias.System, 18, FontStyle.Regular);
			agreementLabel2.Text = "";
			agreementLabel2.TextColor = Util.color(0, 0, 0, 255);
			agreementLabel2.VerticalAlignment = VerticalAlignment.Top;
			agreementLabel2.TextTrimming = TextTrimming.None;
			scroll.AddChildLast (agreementLabel2);

			policyLabel = new Label ();
			policyLabel.SetPosition (0.0f, 0.0f);
			policyLabel.Width = scroll.Width - 10.0f;
			policyLabel.Font = new UIFont(FontAlias.System, 18, FontStyle.Regular);
			policyLabel.Text = "";
			policyLabel.TextColor = Util.color(0, 0, 0, 255);
			policyLabel.VerticalAlignment = VerticalAlignment.Top;
			policyLabel.TextTrimming = TextTrimming.None;
			scroll.AddChildLast (policyLabel);

			// Added to aboutDetailBase, not to the scroll panel, so the contact text does not
			// scroll; SetDetailScene places it.
			contactLabel = new Label ();
			contactLabel.Width = scroll.Width - 10.0f;
			contactLabel.Font = new UIFont(FontAlias.System, 18, FontStyle.Regular);
			contactLabel.Text = "";
			contactLabel.TextColor = Util.color(0, 0, 0, 255);
			contactLabel.VerticalAlignment = VerticalAlignment.Top;
			contactLabel.TextTrimming = TextTrimming.None;
			aboutDetailBase.AddChildLast (contactLabel);

			// Added to RootWidget after both panels, so it stays over them and works in either
			// view; it is not scaled with aboutBase.
			backButton = new Button();
			backButton.Style = ButtonStyle.Custom;
			backButton.SetPosition(width - 135.0f * Util.renderScale, 55.0f * Util.renderScale);
			backButton.SetSize(BackButtonWidth * Util.renderScale, BackButtonHeight * Util.renderScale);
			backButton.ButtonAction += (sender, e) =>
			{
				// Closing the detail view only flips visibility; the labels keep their loaded text
				// until the next SetDetailScene call overwrites it.
				if (isDetail) {
					isDetail = false;
					aboutBase.Visible = true;
					aboutDetailBase.Visible = false;
				} else {
					var scene = new SelectScene(false);
					UISystem.SetScene(scene, new CrossFadeTransition());
				}
			};
			RootWidget.AddChildLast(backButton);
		}

		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate(elapsedTime);
			var width = UISystem.GraphicsContext.Screen.Width;
			var height = UISystem.GraphicsContext.Screen.Height;

			// Advances a fixed step per frame, not per elapsed time: with 0.1 the panel reaches
			// full size in about ten frames.
			if (isScaling) {
				scaleRate += addScaleRate;
				// Stops once the scale passes its target in the step's direction, or at once if
				// the step is zero.
				if ((addScaleRate > 0.0f && scaleRate >= 1.0f) || (addScaleRate < 0.0f && scaleRate <= 0.0f) || addScaleRate == 0.0f) {
					// Clamps to exactly 0 when shrinking and to exactly 1 otherwise, so a sum such
					// as 1.0999 from repeated 0.1 steps never leaves the panel oversized.
					scaleRate = (addScaleRate < 0.0f) ? 0.0f : 1.0f;
					isScaling = false;
				}
				Matrix4 amatTrans = Matrix4.Translation( new Vector3(width / 2.0f, height / 2.0f, 0.0f));
				Matrix4 amatScale = Matrix4.Scale( new Vector3( scaleRate, scaleRate, 0.0f ));
				aboutBase.Transform3D = amatTrans * amatScale;
			}
		}

		private void SetDetailScene(Type type)
		{
			isDetail = true;
			aboutBase.Visible = false;
			aboutDetailBase.Visible = true;
			// Returns to the top without animation, so a new text never opens at the position the
			// last one was scrolled to.
			scroll.ScrollTo (0.0f, 0.0f, false);

			if (type == Type.Policy) {
				agreementLabel1.Text = File.ReadAllText(Util.name("/Application/assets/text/agreement1.txt"));
				agreementLabel2.Text = File.ReadAllText(Util.name("/Application/assets/text/agreement2.txt"));
				policyLabel.Text = File.ReadAllText(Util.name("/Application/assets/text/policy.txt"));
				contactLabel.Visible = false;
				scroll.Visible = true;
				// Each label's height is set to its text height, then the labels are stacked; with
				// heights 300, 200 and 500, the Y values become 0, 300 and 500 and PanelHeight
				// becomes 1000, the bottom of the last label.
				agreementLabel1.Height = agreementLabel1.TextHeight;
				agreementLabel2.Height = agreementLabel2.TextHeight;
				policyLabel.Height = policyLabel.TextHeight;
				agreementLabel2.Y = agreementLabel1.Y + agreementLabel1.Height;
				policyLabel.Y = agreementLabel2.Y + agreementLabel2.Height;
				scroll.PanelHeight = policyLabel.Y + policyLabel.Height;
			} else if (type == Type.Contact) {
				// The file is read on every open, so edits to contact.txt show on the next touch.
				contactLabel.Text = File.ReadAllText(Util.name("/Application/assets/text/contact.txt"));
				scroll.Visible = false;
				contactLabel.Visible = true;
				contactLabel.Height = contactLabel.TextHeight;
				// X subtracts half the scroll width from scroll.X; Y centers the label in the
				// scroll area's height, for example scroll height 455 and text height 155 at scale
				// 1 give scroll.Y + 150.
				contactLabel.SetPosition(scroll.X - scroll.Width / 2.0f, scroll.Y + (scroll.Height - contactLabel.Height) / 2.0f);
			}
		}

		protected override void OnHidden()
		{
			aboutBG.Dispose();
			aboutBase.Dispose();
			// The two ImageAssets kept in fields are removed from the cache and disposed before
			// their boxes.
			aboutImage.Image.UnloadFromCache();
			aboutImage.Image.Dispose();
			aboutImage.Dispose();
			backButton.Dispose();
			policyButton.Dispose();
			contactButton.Dispose();
			aboutDetailBase.Dispose();
			aboutDetailImage.Image.UnloadFromCache();
			aboutDetailImage.Image.Dispose();
			aboutDetailImage.Dispose();
			scroll.Dispose();
			agreementLabel1.Dispose();
			agreementLabel2.Dispose();
			policyLabel.Dispose();
			contactLabel.Dispose();
		}

		/// <summary>
		/// Builds a full-screen picture of the select menu from images only; none of its widgets
		/// take touches, and only aboutBG is kept in a field.
		/// </summary>
		private void createSelectScene() {
			aboutBG = new ContainerWidget();
			aboutBG.SetSize( UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height );
			aboutBG.SetPosition ( 0.0f, 0.0f );
			RootWidget.AddChildLast(aboutBG);

			var sprite = new ImageBox();
			sprite.Image = new ImageAsset( Util.name ("/Application/assets/top/stageselect_bg.png"));
			sprite.ImageScaleType = ImageScaleType.AspectInside;
			sprite.SetPosition (Util.offsetX + 0.0f, Util.offsetY + 0.0f);
			sprite.SetSize (Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			aboutBG.AddChildLast(sprite);

			//１〜５ステージ
			for ( int numindx=0; numindx < 5; numindx++ )
			{
				// Stage numbers run 1 to 5; a purchased stage shows its normal image and any other
				// its _lock image.
				bool flag = OptionManager.IsPurchasedStage(numindx+1);
				var filename = "";
				if (flag) {
					filename = "/Application/assets/top/button_stage" + (numindx+1) + ".png";
				} else {
					filename = "/Application/assets/top/button_stage" + (numindx+1) + "_lock.png";
				}

				var sprite2 = new ImageBox();
				sprite2.Image = new ImageAsset( Util.name(filename) );
				sprite2.ImageScaleType = ImageScaleType.AspectInside;
				sprite2.SetPosition ( Util.offsetX + 130.0f * Util.renderScale, Util.offsetY + 282.0f * Util.renderScale );
				sprite2.SetSize (200.0f * Util.renderScale, 129.0f * Util.renderScale);
				// Each stage image moves right by its width plus a 5-unit gap, so at scale 1 stage
				// 1 starts at 130, stage 2 at 335 and stage 5 at 950, plus offsetX.
				sprite2.X += ( sprite2.Width + 5.0f * Util.renderScale) * numindx;
				aboutBG.AddChildLast(sprite2);
			}

			// The three bottom images share Y 440 and size 158 by 54, at X 360, 560 and 760 in
			// base units.
			var sprite3 = new ImageBox();
			sprite3.Image = new ImageAsset( Util.name("/Application/assets/top/button_about.png"));
			sprite3.ImageScaleType = ImageScaleType.AspectInside;
			sprite3.SetPosition ( Util.offsetX + 360.0f * Util.renderScale, Util.offsetY + 440.0f * Util.renderScale );
			sprite3.SetSize (158.0f * Util.renderScale, 54.0f * Util.renderScale);
			aboutBG.AddChildLast(sprite3);

			var sprite4 = new ImageBox();
			sprite4.Image = new ImageAsset( Util.name("/Application/assets/top/button_help.png"));
			sprite4.ImageScaleType = ImageScaleType.AspectInside;
			sprite4.SetPosition ( Util.offsetX + 560.0f * Util.renderScale, Util.offsetY + 440.0f * Util.renderScale );
			sprite4.SetSize (158.0f * Util.renderScale, 54.0f * Util.renderScale);
			aboutBG.AddChildLast(sprite4);

			var sprite5 = new ImageBox();
			sprite5.Image = new ImageAsset( Util.name("/Application/assets/top/button_option.png"));
			sprite5.ImageScaleType = ImageScaleType.AspectInside;
			sprite5.SetPosition ( Util.offsetX + 760.0f * Util.renderScale, Util.offsetY + 440.0f * Util.renderScale );
			sprite5.SetSize (158.0f * Util.renderScale, 54.0f * Util.renderScale);
			aboutBG.AddChildLast(sprite5);
		}
	}
}
