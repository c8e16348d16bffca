/*
 * Builds the stage-select screen: the constructor creates and lays out the widgets and loads user
 * data once per run, then AppearWidget loads the button images, wires the tap handlers and starts
 * the select music. A stage tap opens GameScene when that stage is purchased and StoreScene
 * otherwise, while about, help and option open their own scenes. Each handler records in
 * nextAction where it went, and the hide callbacks read it: images are disposed in OnHiding when a
 * game starts, in OnHidden when no button set an action, and kept when another scene was opened.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
    public class SelectScene : Scene
    {
		// Widget
		private ImageBox backgroundImage;
		private Button helpButton;
		private Button optionButton;
		private Button aboutButton;
		/// <summary>
		/// Sized by Util.stageNum; each button's Name holds its 1-based stage number, which the tap
		/// handler parses back.
		/// </summary>
		private Button[] stageButton = new Button[Util.stageNum];
		
		// Image
		private LayoutOrientation _currentLayoutOrientation;      
    	/// <summary>
    	/// Passed to every GameScene; AppearWidget sets it to 0.
    	/// </summary>
    	private int pattern;
    	
		private CustomButtonImageSettings helpButtonImage;
		private CustomButtonImageSettings optionButtonImage;
		private CustomButtonImageSettings aboutButtonImage;

		/// <summary>
		/// Set by the tap handlers before they switch scene; OnHiding and OnHidden read it to
		/// decide whether and when to dispose images.
		/// </summary>
		private NextAction nextAction;
		
		private enum NextAction{
			Default=0,
			GameStart,
			Other
		}

		private UserBasicInfo userBasicInfo;

		#region Widget初期化
		// Initializes widgets
		private void InitializeWidget()
		{
			// Starts in the landscape layout.
			InitializeWidget(LayoutOrientation.Horizontal);
		}

		// Initializes widgets
		private void InitializeWidget(LayoutOrientation orientation)
		{
			backgroundImage = new ImageBox();
			backgroundImage.Name = "backgroundImage";

			helpButton = new Button();
			helpButton.Name = "helpButton";
			optionButton = new Button();
			optionButton.Name = "optionButton";
			aboutButton = new Button();
			aboutButton.Name = "aboutButton";
			for(int i=0; i<Util.stageNum; i++){
				stageButton[i] = new Button();
				// Name is the stage number as text, so index 2 gets "3"; the tap handler relies on
				// it parsing as an int.
				stageButton[i].Name = ""+(i+1);
			}

			// Images stay null here and are loaded in AppearWidget, after layout.
			backgroundImage.Image = null;
			backgroundImage.ImageScaleType = ImageScaleType.AspectOutside;
			for(int i=0; i<Util.stageNum; i++){
				stageButton[i].IconImage = null;
			}
			helpButton.IconImage = null;
			optionButton.IconImage = null;
			aboutButton.IconImage = null;

			// The background is added first so the buttons sit above it.
			RootWidget.AddChildLast(backgroundImage);
			for(int i=0; i<Util.stageNum; i++){
				RootWidget.AddChildLast(stageButton[i]);
			}
			RootWidget.AddChildLast(helpButton);
			RootWidget.AddChildLast(optionButton);
			RootWidget.AddChildLast(aboutButton);

			// Layout needs every widget created above, since it sets position and size on each
			// one.
			SetWidgetLayout (orientation);

			UpdateLanguage ();
		}

		public void SetWidgetLayout (LayoutOrientation orientation)
		{
			// Both cases place the same widgets; Vertical swaps the design width and height and
			// swaps every x with its y, so the portrait layout transposes the landscape one.
			switch (orientation) {        
			case LayoutOrientation.Vertical:
				
				DesignWidth = UISystem.GraphicsContext.Screen.Height;
				DesignHeight = UISystem.GraphicsContext.Screen.Width;
				backgroundImage.SetPosition(Util.offsetY + 0*Util.renderScale,Util.offsetX + 0*Util.renderScale);
				backgroundImage.SetSize(Util.baseHeight *Util.renderScale, Util.baseWidth *Util.renderScale);
				backgroundImage.Anchors = Anchors.None;
				backgroundImage.Visible = true;
				for(int i=0; i<Util.stageNum; i++){
					stageButton[i].SetPosition(Util.offsetY + 282*Util.renderScale,Util.offsetX + 130 *Util.renderScale);
					stageButton[i].SetSize(129 *Util.renderScale, 200 *Util.renderScale);
					// Stacks the stage buttons downward; at renderScale 1 each step is 200 + 5, so
					// button 2 sits 410 below button 0.
					stageButton[i].Y += (stageButton[i].Height + 5*Util.renderScale)*i;
					stageButton[i].Anchors = Anchors.None;
					stageButton[i].Visible = true;
				}

				aboutButton.SetPosition(Util.offsetY + 440*Util.renderScale,Util.offsetX + 360 *Util.renderScale);
				aboutButton.SetSize(54 *Util.renderScale, 158 *Util.renderScale);
				aboutButton.Anchors = Anchors.None;
				aboutButton.Visible = true;
				helpButton.SetPosition(Util.offsetY + 440*Util.renderScale,Util.offsetX + 560 *Util.renderScale);
				helpButton.SetSize(54 *Util.renderScale, 158 *Util.renderScale);
				helpButton.Anchors = Anchors.None;
				helpButton.Visible = true;
				optionButton.SetPosition(Util.offsetY + 440*Util.renderScale,Util.offsetX + 760 *Util.renderScale);
				optionButton.SetSize(54 *Util.renderScale, 158 *Util.renderScale);
				optionButton.Anchors = Anchors.None;
				optionButton.Visible = true;

				break;

			case LayoutOrientation.Horizontal:
			default:

				DesignWidth = UISystem.GraphicsContext.Screen.Width;
				DesignHeight = UISystem.GraphicsContext.Screen.Height;
				backgroundImage.SetPosition(Util.offsetX + 0*Util.renderScale, Util.offsetY + 0*Util.renderScale);
				backgroundImage.SetSize(Util.baseWidth *Util.renderScale, Util.baseHeight *Util.renderScale);
				backgroundImage.Anchors = Anchors.None;
				backgroundImage.Visible = true;

				for(int i=0; i<Util.stageNum; i++){
					stageButton[i].SetPosition(Util.offsetX + 130*Util.renderScale, Util.offsetY + 282 *Util.renderScale);
					stageButton[i].SetSize(200 *Util.renderScale, 129 *Util.renderScale);
					// Lays the stage buttons left to right with a 5-unit gap scaled by
					// renderScale; at renderScale 1 button 2 starts at offsetX + 130 + 410 =
					// offsetX + 540.
					stageButton[i].X += (stageButton[i].Width + 5*Util.renderScale)*i;
					stageButton[i].Anchors = Anchors.None;
					stageButton[i].Visible = true;
				}
				

				aboutButton.SetPosition(Util.offsetX + 360*Util.renderScale, Util.offsetY + 440 *Util.renderScale);
				aboutButton.SetSize(158 *Util.renderScale, 54 *Util.renderScale);
				aboutButton.Anchors = Anchors.None;
				aboutButton.Visible = true;
				helpButton.SetPosition(Util.offsetX + 560*Util.renderScale, Util.offsetY + 440 *Util.renderScale);
				helpButton.SetSize(158 *Util.renderScale, 54 *Util.renderScale);
				helpButton.Anchors = Anchors.None;
				helpButton.Visible = true;
				optionButton.SetPosition(Util.offsetX + 760*Util.renderScale, Util.offsetY + 440 *Util.renderScale);
				optionButton.SetSize(158 *Util.renderScale, 54 *Util.renderScale);
				optionButton.Anchors = Anchors.None;
				optionButton.Visible = true;
				break;
			}

			// Remembered for later reads such as onShowing and onShown.
			_currentLayoutOrientation = orientation;
		}

		// Update widgets when set language
		// If you add new widget, set its text here
		public void UpdateLanguage()
		{
		}
		#endregion

		private void onShowing(object sender, EventArgs e)
		{
			switch(this._currentLayoutOrientation){
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			}
		}
		
		private void onShown(object sender, EventArgs e)
		{
			switch(this._currentLayoutOrientation){
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			}
		}

		public SelectScene(bool flag = false){
			InitializeWidget ();
			this.userBasicInfo = new UserBasicInfo ();

			// Title
			Title = "SelectScene";

			// FileLoaded is static state, so user data loads only for the first SelectScene built
			// in a run, and later returns skip it.
			if (!OptionManager.FileLoaded) {
				this.userBasicInfo.load ();
				OptionManager.FileLoaded = true;
			}

			// Reset to Default so that leaving without a tap counts as Default in OnHidden.
			this.nextAction = NextAction.Default;
			AppearWidget ();
		}

		private void AppearWidget()
		{
			// Initializes background image
			backgroundImage.Image = new ImageAsset (Util.name("/Application/assets/top/stageselect_bg.png"), true);

			// Configures the first five stage buttons.
			for (int i = 0; i<5; i++) {
				// purchased is declared inside the loop, so each handler captures its own stage's
				// value, read when the scene is built rather than when the button is tapped.
				bool purchased = OptionManager.IsPurchasedStage(i+1);
				CustomButtonImageSettings customImage = new CustomButtonImageSettings ();
				// Stage 1 always shows the unlocked image, but its tap still follows
				// IsPurchasedStage(1).
				if(i==0|| purchased){
					customImage.BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/top/button_stage"+(i+1)+".png"), true);
					customImage.BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/top/button_stage"+(i+1)+".png"), true);
				}else{
					customImage.BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/top/button_stage"+(i+1)+"_lock.png"), true);
					customImage.BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/top/button_stage"+(i+1)+"_lock.png"), true);
				}
				stageButton[i].Style = ButtonStyle.Custom;
				stageButton[i].CustomImage = customImage;
				// Handlers are added on each AppearWidget call, which runs once, from the
				// constructor.
				stageButton[i].ButtonAction += (object sender, TouchEventArgs e) => { 
					// sender is the tapped button, and its Name gives the stage number.
					int stage = int.Parse(((Button)sender).Name);
					if(purchased){
						nextAction = NextAction.GameStart;
						// Runs a full collection before the game scene allocates its assets; this
						// scene's images are still held at this point and are disposed later in
						// OnHiding.
						GC.Collect();
						GameScene game = new GameScene(stage, pattern);
						UISystem.SetScene(game);
					}else{
						StoreScene store = new StoreScene();
						UISystem.SetScene(store,new CrossFadeTransition());
					}
				};

			}
			aboutButtonImage = new CustomButtonImageSettings ();
			aboutButtonImage.BackgroundNormalImage = new ImageAsset (Util.name("/Application/assets/top/button_about.png"), true);
			aboutButtonImage.BackgroundPressedImage = new ImageAsset (Util.name("/Application/assets/top/button_about.png"), true);
			aboutButton.Style = ButtonStyle.Custom;
			aboutButton.CustomImage = aboutButtonImage;
			aboutButton.ButtonAction += (object sender, TouchEventArgs e) => { 
				AboutScene about = new AboutScene();
				nextAction = NextAction.Other;
				UISystem.SetScene(about);
			};

			helpButtonImage = new CustomButtonImageSettings ();
			helpButtonImage.BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/top/button_help.png"), true);
			helpButtonImage.BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/top/button_help.png"), true);
			helpButton.Style = ButtonStyle.Custom;
			helpButton.CustomImage = helpButtonImage;
			helpButton.ButtonAction += (object sender, TouchEventArgs e) => { 
				HelpScene help = new HelpScene();
				nextAction = NextAction.Other;
				UISystem.SetScene(help); 
			};

			optionButtonImage = new CustomButtonImageSettings ();
			optionButtonImage.BackgroundNormalImage = new ImageAsset(Util.name("/Application/assets/top/button_option.png"), true);
			optionButtonImage.BackgroundPressedImage = new ImageAsset(Util.name("/Application/assets/top/button_option.png"), true);
			optionButton.Style = ButtonStyle.Custom;
			optionButton.CustomImage = optionButtonImage;
			optionButton.ButtonAction += (object sender, TouchEventArgs e) => { 
				OptionScene option = new OptionScene();
				nextAction = NextAction.Other;
				UISystem.SetScene(option);
			};
			// Play BGM
			AudioManager.SetBGM("/Application/assets/sound/select_sound.mp3");
			// Play follows SetBGM, so it plays the select track just set.
			AudioManager.Play();

			// Every stage tap in this scene starts GameScene with pattern 0.
			pattern = 0;
		}

		#region Update
		// This function is called at update
		protected override void OnUpdate (float elapsedTime)
		{
			// All updates handled inside base.
			base.OnUpdate (elapsedTime);
		}
		#endregion

		#region Scene handling
		protected override void OnHiding()
		{
			base.OnHiding();
			// Only GameStart disposes here; OnHidden covers Default, and Other disposes in
			// neither.
			if (nextAction == NextAction.GameStart) {
				// Discard all assets  allocated
				DisposeImage ();
			}
		}


		protected override void OnShown()
		{
			base.OnShown();
		}
		
		protected override void OnHidden()
		{
			base.OnHidden();
			// Default here means the scene is leaving without any button tap, and disposal waits
			// until it is fully hidden.
			if (nextAction == NextAction.Default) {
				// Discard all assets  allocated
				DisposeImage ();
			}
		}

		protected override void OnShowing()
		{
			base.OnShowing();
		}

		/// <summary>
		/// Each image is removed from the cache before it is disposed; the background widget is
		/// disposed too, while the button widgets are not disposed here.
		/// </summary>
		private void DisposeImage(){
			backgroundImage.Image.UnloadFromCache();
			backgroundImage.Image.Dispose();
			backgroundImage.Dispose();
			foreach(Button button in stageButton){
				button.CustomImage.BackgroundNormalImage.UnloadFromCache();
				button.CustomImage.BackgroundNormalImage.Dispose();
				button.CustomImage.BackgroundPressedImage.UnloadFromCache();
				button.CustomImage.BackgroundPressedImage.Dispose();
			}

			// The about, help and option images are all unloaded from the cache before any of the
			// six is disposed.
			aboutButtonImage.BackgroundNormalImage.UnloadFromCache();
			aboutButtonImage.BackgroundPressedImage.UnloadFromCache();
			helpButtonImage.BackgroundNormalImage.UnloadFromCache();
			helpButtonImage.BackgroundPressedImage.UnloadFromCache();
			optionButtonImage.BackgroundNormalImage.UnloadFromCache();
			optionButtonImage.BackgroundPressedImage.UnloadFromCache();

			aboutButtonImage.BackgroundNormalImage.Dispose();
			aboutButtonImage.BackgroundPressedImage.Dispose();
			helpButtonImage.BackgroundNormalImage.Dispose();
			helpButtonImage.BackgroundPressedImage.Dispose();
			optionButtonImage.BackgroundNormalImage.Dispose();
			optionButtonImage.BackgroundPressedImage.Dispose();
		}
		#endregion
	}
}
