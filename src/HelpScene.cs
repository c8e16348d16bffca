/*
 * Builds a help screen that shows a still copy of the stage select menu, made of plain images
 * rather than buttons, as a backdrop. Over it, a help image and a back button are zoomed in from
 * nothing to full size. The constructor creates the image box through InitializeWidget, builds the
 * backdrop in createSelectScene, and then puts the help image and button in a container whose
 * Transform3D is scaled about the screen centre. OnUpdate then grows that scale frame by frame
 * until it reaches 1. The back button switches to a new SelectScene, and OnHidden releases the
 * help image.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.Physics2D;
using Sce.PlayStation.HighLevel.UI;
namespace Torrifen
{
    public class HelpScene : global::Sce.PlayStation.HighLevel.UI.Scene
    {
		private const float DefaultButtonWidth = 77.0f;
		private const float DefaultButtonHeight = 80.0f;
		
		private global::Sce.PlayStation.HighLevel.UI.ImageBox HelpImage;
		private global::Sce.PlayStation.HighLevel.UI.LayoutOrientation _currentLayoutOrientation;
		
		private void InitializeWidget()
		{
			InitializeWidget(global::Sce.PlayStation.HighLevel.UI.LayoutOrientation.Horizontal);
		}
		
		/// <summary>
		/// Here HelpImage is attached to the root widget with no image. The constructor later adds
		/// it under helpBase, so that it takes part in the zoom.
		/// </summary>
		private void InitializeWidget(global::Sce.PlayStation.HighLevel.UI.LayoutOrientation orientation)
		{
			// Create each UI element
			HelpImage = new global::Sce.PlayStation.HighLevel.UI.ImageBox();
			HelpImage.Name = "HelpImage";
			HelpImage.Image = null;
			HelpImage.ImageScaleType = global::Sce.PlayStation.HighLevel.UI.ImageScaleType.AspectInside;
			this.RootWidget.AddChildLast(HelpImage);
			
			this.SetWidgetLayout(orientation);
			
			this.UpdateLanguage();
		}
		
		/// <summary>
		/// Vertical swaps the design width and height, and also swaps the offsets and base sizes,
		/// so the image still fills the screen when rotated.
		/// </summary>
		public void SetWidgetLayout(global::Sce.PlayStation.HighLevel.UI.LayoutOrientation orientation)
		{
			switch(orientation)
			{
			case global::Sce.PlayStation.HighLevel.UI.LayoutOrientation.Vertical:
				this.DesignWidth = global::Sce.PlayStation.HighLevel.UI.UISystem.GraphicsContext.Screen.Height;
				this.DesignHeight = global::Sce.PlayStation.HighLevel.UI.UISystem.GraphicsContext.Screen.Width;
				HelpImage.SetPosition(Util.offsetY+0, Util.offsetX+0);
				HelpImage.SetSize(Util.baseHeight * Util.renderScale, Util.baseWidth * Util.renderScale);
				HelpImage.Anchors = global::Sce.PlayStation.HighLevel.UI.Anchors.None;
				HelpImage.Visible = true;
				break;
			default:
				this.DesignWidth = global::Sce.PlayStation.HighLevel.UI.UISystem.GraphicsContext.Screen.Width;
				this.DesignHeight = global::Sce.PlayStation.HighLevel.UI.UISystem.GraphicsContext.Screen.Height;
				HelpImage.SetPosition(Util.offsetX+0, Util.offsetY+0);
				HelpImage.SetSize(Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
				HelpImage.Anchors = global::Sce.PlayStation.HighLevel.UI.Anchors.None;
				HelpImage.Visible = true;
				break;
			}
			// Remembered for onShowing and onShown, which branch on this value.
			_currentLayoutOrientation = orientation;
		}
		
		public void UpdateLanguage()
		{
			this.Title = "HelpScene";
		}
		
		private void onShowing(object sender, System.EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
			case global::Sce.PlayStation.HighLevel.UI.LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		private void onShown(object sender, System.EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
			case global::Sce.PlayStation.HighLevel.UI.LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		
        /// <summary>
        /// isScaling is true only while the zoom runs. scaleRate is the current scale, held between
        /// 0 and 1. The sign of addScaleRate sets whether each frame grows or shrinks it.
        /// </summary>
        private bool isScaling = false;
        private float scaleRate = 0;
        private float addScaleRate = 0;
        private ContainerWidget helpBG,helpBase;
		
        public HelpScene()
        {
			this.InitializeWidget();
			// Screen size, used below to put the zoom pivot at the centre of the screen.
			float width = UISystem.GraphicsContext.Screen.Width;
			float height = UISystem.GraphicsContext.Screen.Height;
			
	
			// The backdrop is built before helpBase, so it is added to the root earlier and sits
			// beneath the zooming layer.
			createSelectScene();
			
			helpBase = new ContainerWidget();
			helpBase.SetSize(UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
			helpBase.SetPosition(0, 0);
			this.RootWidget.AddChildLast(helpBase);
			scaleRate = 0f;
			addScaleRate = 0.1f;
			// This replaces the 0,0 position set just above, centring the container with a middle
			// pivot.
			helpBase.SetPosition(width/2, height/2);
			helpBase.PivotType = PivotType.MiddleCenter;
			
			// The starting scale is 0, so the help layer is not visible until OnUpdate begins to
			// grow it.
			Matrix4 pivot = Matrix4.Translation(new Vector3(width/2, height/2, 0));
			Matrix4 scale = Matrix4.Scale(new Vector3(scaleRate, scaleRate, 0));
			helpBase.Transform3D = pivot * scale;
			isScaling = true;

			
			// The real image is loaded here. InitializeWidget leaves it null.
			HelpImage.Image = new ImageAsset(Util.name("/Application/assets/game_help.png"));
			helpBase.AddChildLast(HelpImage);
			
			
			
			Button button2 = new Button();
			button2.Text = "";
			button2.Style = ButtonStyle.Custom;
			CustomButtonImageSettings setting2 = new CustomButtonImageSettings();
			button2.CustomImage = setting2;
			// Positions are design coordinates (1143, 55 here) times renderScale plus the screen
			// offsets, the same rule used for every widget in this scene.
			button2.SetPosition(Util.offsetX+1143*Util.renderScale, Util.offsetY+55*Util.renderScale);
			button2.SetSize(DefaultButtonWidth*Util.renderScale, DefaultButtonHeight*Util.renderScale);
			button2.Anchors = Anchors.None;
			// Each press builds a fresh SelectScene and cross-fades to it.
			button2.ButtonAction += (sender, e) =>
			{
				var scene = new SelectScene( false );
			    UISystem.SetScene(scene, new CrossFadeTransition());
			};
			button2.Visible = true;
			helpBase.AddChildLast(button2);
       	}
		
		
		/// <summary>
		/// Invoked once per frame to update the state of this scene.
		/// </summary>
		/// <param name="elapsedTime">
		/// The time, in seconds, since the last call to OnUpdate().
		/// </param>
		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate(elapsedTime);
			float width = UISystem.GraphicsContext.Screen.Width;
			float height = UISystem.GraphicsContext.Screen.Height;
			// Starting at 0 with a step of 0.1, the sum reaches 1 after about ten frames. Float
			// rounding can overshoot, so the next line snaps the scale to exactly 1, or to 0 when
			// shrinking. A zero step ends the zoom at once, at scale 1.
			if(isScaling){
				scaleRate+=addScaleRate;
				if((addScaleRate>0 && scaleRate>=1)
					|| (addScaleRate<0 && scaleRate<=0)
					|| addScaleRate==0)
				{
					scaleRate = addScaleRate<0? 0: 1;
					isScaling = false;
				}
			// The matrix is rebuilt on every scaling frame, including the one that sets isScaling
			// false, so the final clamped scale is the one applied.
			Matrix4 pivot = Matrix4.Translation(new Vector3(width/2, height/2, 0));
			Matrix4 scale = Matrix4.Scale(new Vector3(scaleRate, scaleRate, 0));
			helpBase.Transform3D = pivot * scale;
			}
			
		}
		
		protected override void OnHidden()
		{
			base.OnHidden();
			// The image is unloaded through HelpImage before the box is disposed, since the box is
			// no longer used after Dispose.
			HelpImage.Image.UnloadFromCache();
			
			HelpImage.Dispose();
		}
		
		
		/// <summary>
		/// Builds the backdrop only as images, so none of it reacts to touch.
		/// </summary>
		private void createSelectScene()
		{
			helpBG = new ContainerWidget();
			helpBG.SetSize(UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
			helpBG.SetPosition(0, 0);
			this.RootWidget.AddChildLast(helpBG);
			
			ImageBox bg = new ImageBox();
			bg.Image = new ImageAsset(Util.name("/Application/assets/top/stageselect_bg.png"));
			bg.ImageScaleType = ImageScaleType.AspectInside;
			bg.SetPosition(Util.offsetX+0, Util.offsetY+0);
			bg.SetSize(Util.baseWidth*Util.renderScale, Util.baseHeight*Util.renderScale);
			helpBG.AddChildLast(bg);
			
			
			// This makes five tiles for stages 1 to 5, showing the lock image when a stage is not
			// purchased. The x position is offsetX + 130r + (200r + 5r)·i. For example, with
			// renderScale r = 1 and i = 2, the tile sits at offsetX + 540.
			for(int i=0;i<5;i++){
				var stageOpen = OptionManager.IsPurchasedStage(i+1);
				string imgPath = "";
				if(stageOpen){
					imgPath = "/Application/assets/top/button_stage" + (i+1) + ".png";
				}
				else{
					imgPath = "/Application/assets/top/button_stage" + (i+1) + "_lock.png";
				}
				
				var stage = new ImageBox();
				stage.Image = new ImageAsset(Util.name(imgPath));
				stage.ImageScaleType = ImageScaleType.AspectInside;
				stage.SetPosition(Util.offsetX+130*Util.renderScale, Util.offsetY+282*Util.renderScale);
				stage.SetSize(200*Util.renderScale, 129*Util.renderScale);
				// stage.Width is already 200·renderScale from SetSize, so the step between tiles
				// includes a 5-unit gap.
				stage.X += (stage.Width+5*Util.renderScale)*i;
				helpBG.AddChildLast(stage);
			}
			
			// The three lower buttons share y = 440 and sit at x = 360, 560 and 760, which is 200
			// design units apart.
			ImageBox ab = new ImageBox();
			ab.Image = new ImageAsset(Util.name("/Application/assets/top/button_about.png"));
			ab.ImageScaleType = ImageScaleType.AspectInside;
			ab.SetPosition(Util.offsetX+360*Util.renderScale, Util.offsetY+440*Util.renderScale);
			ab.SetSize(158*Util.renderScale, 54*Util.renderScale);
			helpBG.AddChildLast(ab);
			
			ImageBox help = new ImageBox();
			help.Image = new ImageAsset(Util.name("/Application/assets/top/button_help.png"));
			help.ImageScaleType = ImageScaleType.AspectInside;
			help.SetPosition(Util.offsetX+560*Util.renderScale, Util.offsetY+440*Util.renderScale);
			help.SetSize(158*Util.renderScale, 54*Util.renderScale);
			helpBG.AddChildLast(help);
			
			ImageBox option = new ImageBox();
			option.Image = new ImageAsset(Util.name("/Application/assets/top/button_option.png"));
			option.ImageScaleType = ImageScaleType.AspectInside;
			option.SetPosition(Util.offsetX+760*Util.renderScale, Util.offsetY+440*Util.renderScale);
			option.SetSize(158*Util.renderScale, 54*Util.renderScale);
			helpBG.AddChildLast(option);
		}
    }
}
