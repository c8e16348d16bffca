/*
 * Shows a translucent dialog that displays a ready image and then a go image, and finally hides
 * itself. StartImage resets which image is visible and the counter before each run. OnUpdate
 * counts its own calls to switch images and then hide. ReleaseImage frees both image assets and
 * detaches their boxes.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class GameReadyDialog : Dialog
	{
		private const int readyFrame = 50;
		/// <summary>
		/// The go threshold equals the ready threshold, so each phase lasts about 50 update calls.
		/// </summary>
		private const int goFrame = readyFrame;
		private ImageBox readyImage;
		private ImageBox goImage;
		private int currentFrame;

		public
		GameReadyDialog()
		{
			BackgroundStyle = DialogBackgroundStyle.Custom;
			CustomBackgroundColor = Util.color(32,32,32,128);
			HideOnTouchOutside = false;
			ShowEffect = null;
			HideEffect = null;
			
			readyImage = new ImageBox();
			readyImage.Image = new ImageAsset(Util.name("/Application/assets/game_ready.png"));
			// With a middle-centre pivot, positioning at half the dialog size centres the image.
			readyImage.PivotType = Sce.PlayStation.HighLevel.UI.PivotType.MiddleCenter;
			readyImage.SetSize(readyImage.Image.Width * 0.7f, readyImage.Image.Height * 0.7f);
			readyImage.SetPosition(Width / 2.0f, Height / 2.0f);
			AddChildLast(readyImage);			
			
			goImage = new ImageBox();
			goImage.Image = new ImageAsset(Util.name("/Application/assets/game_go.png"));
			goImage.PivotType = Sce.PlayStation.HighLevel.UI.PivotType.MiddleCenter;
			goImage.SetSize(goImage.Image.Width * 0.7f, goImage.Image.Height * 0.7f);
			goImage.SetPosition(Width / 2.0f, Height / 2.0f);
			AddChildLast(goImage);
		}
		
		protected override void OnUpdate (float elapsedTime) {
			base.OnUpdate(elapsedTime);
			// Phase length is counted in update calls, so elapsedTime is ignored and timing
			// follows the frame rate.
			if(readyImage.Visible){
				if(currentFrame >= readyFrame){
					readyImage.Visible = false;
					goImage.Visible = true;
					// The counter restarts so the go phase measures its own duration against
					// goFrame.
					currentFrame = 0;
				}
			}else{
				if(currentFrame >= goFrame){
					Hide();
				}
			}
			currentFrame++;
		}

		public void StartImage() {
			readyImage.Visible = true;
			goImage.Visible = false;
			currentFrame = 0;
		}
		
		public void ReleaseImage() {
			// Both assets are uncached, disposed and removed from the dialog.
			readyImage.Image.UnloadFromCache();
			readyImage.Image.Dispose();
			RemoveChild(readyImage);
			
			goImage.Image.UnloadFromCache();
			goImage.Image.Dispose();
			RemoveChild(goImage);
		}
	}
}
