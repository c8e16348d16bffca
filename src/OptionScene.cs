/*
 * Builds the option screen as a popup over a still copy of the stage-select screen. The
 * constructor lays out that backdrop in optionBG. It then puts the record image, a back button,
 * the sound on and off buttons and five stage scores read from OptionManager into optionBase.
 * optionBase starts at zero scale, and OnUpdate grows it to full size. The sound buttons write the
 * flag to OptionManager and AudioManager and swap both buttons' images. OnHidden releases the
 * images and number widgets and saves through UserBasicInfo.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.UI;
using System;

namespace Torrifen
{
	public class OptionScene :Scene
	{
		/// <summary>
		/// Size of the back button before it is multiplied by Util.renderScale.
		/// </summary>
		private const float DefaultBtnWidth = 75.0f;
		private const float DefaultBtnHeight = 75.0f;
		
		private ImageBox OptionImage;
		private Button SoundOnButton, SoundOffButton;
		/// <summary>
		/// Set by SetWidgetLayout and read by onShowing and onShown.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;
		/// <summary>
		/// Score display widgets for stages 1 to 5, kept so OnHidden can dispose them.
		/// </summary>
		private DrawNumber Stage1, Stage2, Stage3, Stage4, Stage5;
		/// <summary>
		/// optionBG holds the unscaled stage-select backdrop. optionBase holds everything that pops
		/// in, and the scaling transform is applied only to it.
		/// </summary>
		private ContainerWidget optionBG;
		private ContainerWidget optionBase;
		private UserBasicInfo userBasicInfo;

		private void InitializeWidget ()
		{
			InitializeWidget (LayoutOrientation.Horizontal);
		}

		/// <summary>
		/// Creates the image and both sound buttons, adds them to RootWidget and positions them for
		/// the given orientation. The constructor later adds the same widgets to optionBase and
		/// gives them images, so the settings here are only the starting state.
		/// </summary>
		private void InitializeWidget (LayoutOrientation orientation)
		{
			// Create all controls.
			OptionImage = new ImageBox ();
			OptionImage.Name = "OptionImage";
			SoundOnButton = new Button ();
			SoundOnButton.Name = "SoundOnButton";
			SoundOffButton = new Button ();
			SoundOffButton.Name = "SoundOffButton";
				
			// The image is loaded in the constructor; until then the box is empty.
			OptionImage.Image = null;
			OptionImage.ImageScaleType = ImageScaleType.AspectInside;
			SoundOnButton.TextColor = Util.color(0, 0, 0, 255);
			SoundOnButton.TextFont = new UIFont(FontAlias.System, 32, FontStyle.Bold);
			SoundOffButton.TextColor = Util.color(0, 0, 0, 255);
			SoundOffButton.TextFont = new UIFont(FontAlias.System, 32, FontStyle.Bold);

			// Add controls to the root container.
			RootWidget.AddChildLast (OptionImage);
			RootWidget.AddChildLast (SoundOnButton);
			RootWidget.AddChildLast (SoundOffButton);

			SetWidgetLayout (orientation);

			// Apply the text for the current language.
			UpdateLanguage ();
		}

		/// <summary>
		/// Positions use a base layout that is scaled by Util.renderScale and shifted by
		/// Util.offsetX and Util.offsetY. For Vertical, the design size and each x/y pair are
		/// swapped, so the same 418/668 and 510 coordinates run along the rotated axes and the
		/// 180x60 buttons become 60x180.
		/// </summary>
		public void SetWidgetLayout (LayoutOrientation orientation)
		{
			switch (orientation) {
			case LayoutOrientation.Vertical:
				DesignWidth = UISystem.GraphicsContext.Screen.Height;
				DesignHeight = UISystem.GraphicsContext.Screen.Width;

				// Setup portrait mode layout.
				OptionImage.SetPosition(Util.offsetY+0, Util.offsetX+0);
				OptionImage.SetSize(Util.baseHeight * Util.renderScale, Util.baseWidth * Util.renderScale);
				OptionImage.Anchors = Anchors.None;
				OptionImage.Visible = true;
				
				SoundOnButton.SetPosition( Util.offsetY+ (510 * Util.renderScale), Util.offsetX + (418 * Util.renderScale));
				SoundOnButton.SetSize(60 * Util.renderScale, 180 * Util.renderScale);
				SoundOnButton.Anchors = Anchors.None;
				SoundOnButton.Visible = true;
				
				SoundOffButton.SetPosition( Util.offsetY+ (510 * Util.renderScale), Util.offsetX + (668 * Util.renderScale));
				SoundOffButton.SetSize(60 * Util.renderScale, 180 * Util.renderScale);
				SoundOffButton.Anchors = Anchors.None;
				SoundOffButton.Visible = true;

				break;
			default:
				DesignWidth = UISystem.GraphicsContext.Screen.Width;
				DesignHeight = UISystem.GraphicsContext.Screen.Height;

				// Setup landscape mode layout.
				OptionImage.SetPosition( Util.offsetX+ 0, Util.offsetY+ 0);
				OptionImage.SetSize(Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
				OptionImage.Anchors = Anchors.None;
				OptionImage.Visible = true;
				
				// In landscape with renderScale 1, the on button spans x 418 to 598 and the off
				// button x 668 to 848, both over y 510 to 570, before the offsets are added.
				SoundOnButton.SetPosition( Util.offsetX+ (418 * Util.renderScale), Util.offsetY+ (510 * Util.renderScale));
				SoundOnButton.SetSize(180 * Util.renderScale, 60 * Util.renderScale);
				SoundOnButton.Anchors = Anchors.None;
				SoundOnButton.Visible = true;
				
				SoundOffButton.SetPosition( Util.offsetX+ (668 * Util.renderScale), Util.offsetY+ (510 * Util.renderScale));
				SoundOffButton.SetSize(180 * Util.renderScale, 60 * Util.renderScale);
				SoundOffButton.Anchors = Anchors.None;
				SoundOffButton.Visible = true;

				break;
			}

			// Recorded so the show handlers can branch on the layout that was last applied.
			_currentLayoutOrientation = orientation;
		}

		public void UpdateLanguage ()
		{
			// Sets a fixed title whatever the language.
			Title = "OptionScene";
		}

		private void onShowing (object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}			
		}
		
		private void onShown (object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			} 
		}

		/// <summary>
		/// State for the pop-in animation. While isScaling is true, OnUpdate adds addScaleRate to
		/// scaleRate each frame and rebuilds optionBase's transform.
		/// </summary>
		bool isScaling = false;
		float scaleRate = 0.0f;
		float addScaleRate = 0.0f;

		public OptionScene ()
			: base()
		{
			// Setup the default layout.
			InitializeWidget ();

			// Screen size, read once here to centre the scale transform.
			float width = UISystem.GraphicsContext.Screen.Width;
			float height = UISystem.GraphicsContext.Screen.Height;

			// The backdrop is added to RootWidget ahead of optionBase in child order, so the popup
			// is drawn over it.
			createSelectScene();
			
			// scaling
			optionBase = new ContainerWidget();
			optionBase.SetSize(UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
			optionBase.SetPosition(0, 0);	
			RootWidget.AddChildLast( optionBase );

			// With a step of 0.1, the popup starts invisible at scale 0 and reaches full size
			// after about ten frames.
			scaleRate = 0.0f;
			addScaleRate = 0.1f;
			
			optionBase.SetPosition(width/2, height/2);
			optionBase.PivotType = PivotType.MiddleCenter;
			
			var translation = Matrix4.Translation( new Vector3( width/2, height/2, 0.0f ) );
			var scale      = Matrix4.Scale( new Vector3( scaleRate,  scaleRate,  0.0f ) );
			
			// The scale is applied first and the result is then translated to the screen centre;
			// OnUpdate rebuilds this same product.
			optionBase.Transform3D = translation * scale;
			
			isScaling = true;
			
			// Loaded through Util.name; OnHidden unloads it from the cache before disposing the
			// box.
			OptionImage.Image = new ImageAsset( Util.name("/Application/assets/record_image.png") );
			optionBase.AddChildLast(OptionImage);

			var backButton = new Button();
			backButton.Text = "";
			backButton.Style = ButtonStyle.Custom;
			// An empty custom image setting gives the button no artwork of its own, so it acts as
			// a tap area at its position. A tap builds a new SelectScene(false) and cross-fades to
			// it.
			backButton.CustomImage = new CustomButtonImageSettings();
			backButton.SetPosition( Util.offsetX+ (1145 * Util.renderScale), Util.offsetY+ (55 * Util.renderScale));
			backButton.SetSize(DefaultBtnWidth * Util.renderScale, DefaultBtnHeight * Util.renderScale);
			backButton.Anchors = Anchors.None;
			backButton.ButtonAction += (sender, e) => 
			{
				var scene = new SelectScene(false);	
				UISystem.SetScene ( scene, new CrossFadeTransition() );
			};
			backButton.Visible = true;

			optionBase.AddChildLast(backButton);

			SoundOnButton.Style = ButtonStyle.Custom;
				
			// The old images are released first because SetSoundButtonImage replaces both
			// CustomImage settings with new ImageAssets. The new images follow the value read back
			// from OptionManager, and AudioManager is switched last.
			SoundOnButton.ButtonAction += (sender, e) =>
			{
				UnloadSoundButtonImage();
				
				OptionManager.SetSoundVolume(true);
				SetSoundButtonImage( OptionManager.GetSoundVolume() );

				AudioManager.SetOn(true);
			};

			optionBase.AddChildLast(SoundOnButton);

			SoundOffButton.Style = ButtonStyle.Custom;
				
			// Same sequence as the on button, with false.
			SoundOffButton.ButtonAction += (sender, e) =>
			{
				UnloadSoundButtonImage();
				
				OptionManager.SetSoundVolume(false);
				SetSoundButtonImage( OptionManager.GetSoundVolume() );

				AudioManager.SetOn(false);
			};
			// Assigns the first images before any tap can reach UnloadSoundButtonImage, which uses
			// them without null checks.
			SetSoundButtonImage( OptionManager.GetSoundVolume() );
			optionBase.AddChildLast(SoundOffButton);
			
			// One number sheet image is shared by all five DrawNumber widgets.
			var image = new Image("/Application/assets/game_score_number.png");

			// Scores are drawn at 60 percent size, spaced 155 units apart starting at x 330, all
			// at y 320, before renderScale is applied.
			float numberScale = 0.6f*Util.renderScale;
			float origin = 330f;
			float offset = 155f;
			float y = 320f;

			var stage1 = OptionManager.GetStageScore(1);

			Stage1 = new DrawNumber(image);
			// A score of -1 means no score yet and is shown as 0. Stage n is placed at x = 330 +
			// (n-1)*155, so stage 3 sits at 640 and stage 5 at 950 base units.
			Stage1.Number = stage1 == -1? 0:stage1;
			Stage1.SetPosition(Util.offsetX+(origin+0*offset)*Util.renderScale, Util.offsetY+(y)*Util.renderScale);
			Stage1.Scale = numberScale;
			Stage1.ImageAlignment = ImageAlignment.Center;
			optionBase.AddChildLast(Stage1);

			var stage2 = OptionManager.GetStageScore(2);

			Stage2 = new DrawNumber(image);
			Stage2.Number = stage2 == -1? 0:stage2;
			Stage2.SetPosition(Util.offsetX+(origin+1*offset)*Util.renderScale, Util.offsetY+(y)*Util.renderScale);
			Stage2.Scale = numberScale;
			Stage2.ImageAlignment = ImageAlignment.Center;
			optionBase.AddChildLast(Stage2);

			var stage3 = OptionManager.GetStageScore(3);

			Stage3 = new DrawNumber(image);
			Stage3.Number = stage3 == -1? 0:stage3;
			Stage3.SetPosition(Util.offsetX+(origin+2*offset)*Util.renderScale, Util.offsetY+(y)*Util.renderScale);
			Stage3.Scale = numberScale;
			Stage3.ImageAlignment = ImageAlignment.Center;
			optionBase.AddChildLast(Stage3);

			var stage4 = OptionManager.GetStageScore(4);

			Stage4 = new DrawNumber(image);
			Stage4.Number = stage4 == -1? 0:stage4;
			Stage4.SetPosition(Util.offsetX+(origin+3*offset)*Util.renderScale, Util.offsetY+(y)*Util.renderScale);
			Stage4.Scale = numberScale;
			Stage4.ImageAlignment = ImageAlignment.Center;
			optionBase.AddChildLast(Stage4);

			var stage5 = OptionManager.GetStageScore(5);

			Stage5 = new DrawNumber(image);
			Stage5.Number = stage5 == -1? 0:stage5;
			Stage5.SetPosition(Util.offsetX+(origin+4*offset)*Util.renderScale, Util.offsetY+(y)*Util.renderScale);
			Stage5.Scale = numberScale;
			Stage5.ImageAlignment = ImageAlignment.Center;
			optionBase.AddChildLast(Stage5);

			// Created here and used by OnHidden to save.
			userBasicInfo = new UserBasicInfo();
		}

		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate(elapsedTime);

			float width = UISystem.GraphicsContext.Screen.Width;
			float height = UISystem.GraphicsContext.Screen.Height;

			// scaling
			if( isScaling )
			{
				// Each frame adds the step. A sum of 0.1 steps in float may not land exactly on
				// 1.0, so the end test below uses >= and <= and snaps to the bound.
				scaleRate += addScaleRate;
				
				// && binds tighter than ||, so the animation stops when growth reaches 1, when
				// shrinking reaches 0, or at once if the step is zero.
				if( addScaleRate > 0.0f && scaleRate >= 1.0f || addScaleRate < 0.0f && scaleRate <= 0.0f || addScaleRate == 0.0f )
				{
					// A negative step ends at 0; a positive or zero step ends at 1.
					scaleRate = addScaleRate < 0.0f ? 0.0f : 1.0f;
					isScaling = false;
				}
				
				// The transform is rebuilt on the finishing frame too, so the snapped value is
				// applied.
				var translation = Matrix4.Translation( new Vector3( width/2, height/2, 0.0f ) );
				var scale  = Matrix4.Scale( new Vector3( scaleRate,  scaleRate,  0.0f ) );
				
				optionBase.Transform3D = translation * scale;
			}
		}

		/// <summary>
		/// Runs when the scene leaves the screen. It releases the record image, the current sound
		/// button images and the score widgets, then persists data through userBasicInfo.save().
		/// </summary>
		protected override void OnHidden()
		{
			base.OnHidden();

			OptionImage.Image.UnloadFromCache();
			OptionImage.Dispose();

			UnloadSoundButtonImage();

			// Each number widget is disposed only if it was created.
			if( Stage1 != null ) Stage1.Dispose();
			if( Stage2 != null ) Stage2.Dispose();
			if( Stage3 != null ) Stage3.Dispose();
			if( Stage4 != null ) Stage4.Dispose();
			if( Stage5 != null ) Stage5.Dispose();

			userBasicInfo.save();
		}

		/// <summary>
		/// true gives the on button on_1 and the off button off_2; false gives on_2 and off_1. The
		/// normal and pressed states share the same file. Each call creates new ImageAssets, so the
		/// previous ones must first be released with UnloadSoundButtonImage.
		/// </summary>
		private void SetSoundButtonImage(bool volume)
		{
			if(volume)
			{
				SoundOnButton.CustomImage = new CustomButtonImageSettings()
				{
					BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/on_1.png")),
					BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/on_1.png"))
				};

				SoundOffButton.CustomImage = new CustomButtonImageSettings()
				{
					BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/off_2.png")),
					BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/off_2.png"))
				};
			}
			else
			{
				SoundOnButton.CustomImage = new CustomButtonImageSettings()
				{
					BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/on_2.png")),
					BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/on_2.png"))
				};

				SoundOffButton.CustomImage = new CustomButtonImageSettings()
				{
					BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/off_1.png")),
					BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/off_1.png"))
				};
			}
		}

		/// <summary>
		/// Both buttons must hold a CustomImage with both background images set, as
		/// SetSoundButtonImage provides.
		/// </summary>
		private void UnloadSoundButtonImage()
		{
			SoundOnButton.CustomImage.BackgroundNormalImage.UnloadFromCache();
			SoundOnButton.CustomImage.BackgroundNormalImage.Dispose();
			
			SoundOnButton.CustomImage.BackgroundPressedImage.UnloadFromCache();
			SoundOnButton.CustomImage.BackgroundPressedImage.Dispose();
			
			SoundOffButton.CustomImage.BackgroundNormalImage.UnloadFromCache();
			SoundOffButton.CustomImage.BackgroundNormalImage.Dispose();
			
			SoundOffButton.CustomImage.BackgroundPressedImage.UnloadFromCache();
			SoundOffButton.CustomImage.BackgroundPressedImage.Dispose();
		}

		/// <summary>
		/// Draws a copy of the stage-select screen as the backdrop: the background, five stage
		/// images chosen by purchase state, and the about, help and option images. All are ImageBox
		/// widgets with no handlers attached.
		/// </summary>
		private void createSelectScene()
		{
			optionBG = new ContainerWidget();
			optionBG.SetSize(UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
			optionBG.SetPosition(0, 0);
			RootWidget.AddChildLast( optionBG );

			var image = new ImageBox();
			image.Image = new ImageAsset( Util.name("/Application/assets/top/stageselect_bg.png"));
			image.ImageScaleType = ImageScaleType.AspectInside;
			image.SetPosition( Util.offsetX+ (0 * Util.renderScale), Util.offsetY+ (0 * Util.renderScale));
			image.SetSize(Util.baseWidth * Util.renderScale, Util.baseHeight * Util.renderScale);
			optionBG.AddChildLast(image);

			for( int i = 0; i < 5; i++ )
			{
				// Stage keys run from 1 to 5, so i+1 maps the loop index to a key. An unpurchased
				// stage uses the _lock image of the same number.
				var purchased = OptionManager.IsPurchasedStage(i+1);

				var filename = "";
				if( purchased )
				{
					filename = "/Application/assets/top/button_stage" + (i+1) + ".png";
				}
				else
				{
					filename = "/Application/assets/top/button_stage" + (i+1) + "_lock.png";
				}

				var stage_button = new ImageBox();
				stage_button.Image = new ImageAsset( Util.name(filename) );
				stage_button.ImageScaleType = ImageScaleType.AspectInside;
				stage_button.SetPosition( Util.offsetX+ (130 * Util.renderScale), Util.offsetY+ (282 * Util.renderScale));
				stage_button.SetSize(200 * Util.renderScale, 129 * Util.renderScale);
				//add offset
				stage_button.X = stage_button.X + (stage_button.Width + 5 * Util.renderScale) * i;
				optionBG.AddChildLast(stage_button);
			}

			// The three lower images sit 200 units apart, at x 360, 560 and 760 on the y 440 row.
			var about_button = new ImageBox();
			about_button.Image = new ImageAsset( Util.name("/Application/assets/top/button_about.png") );
			about_button.ImageScaleType = ImageScaleType.AspectInside;
			about_button.SetPosition( Util.offsetX+ (360 * Util.renderScale), Util.offsetY+ (440 * Util.renderScale));
			about_button.SetSize(158 * Util.renderScale, 54 * Util.renderScale);
			optionBG.AddChildLast(about_button);

			var help_button = new ImageBox();
			help_button.Image = new ImageAsset( Util.name("/Application/assets/top/button_help.png") );
			help_button.ImageScaleType = ImageScaleType.AspectInside;
			help_button.SetPosition( Util.offsetX+ (560 * Util.renderScale), Util.offsetY+ (440 * Util.renderScale));
			help_button.SetSize(158 * Util.renderScale, 54 * Util.renderScale);
			optionBG.AddChildLast(help_button);

			var option_button = new ImageBox();
			option_button.Image = new ImageAsset( Util.name("/Application/assets/top/button_option.png") );
			option_button.ImageScaleType = ImageScaleType.AspectInside;
			option_button.SetPosition( Util.offsetX+ (760 * Util.renderScale), Util.offsetY+ (440 * Util.renderScale));
			option_button.SetSize(158 * Util.renderScale, 54 * Util.renderScale);
			optionBG.AddChildLast(option_button);
		}
	}
}
