/*
 * A full-screen loading widget that draws a scaled background and cycles four animation frames in
 * its bottom-right corner, one frame at a time. OnUpdate counts down a timer and advances to the
 * next frame. DisposeSelf unloads and frees every image the widget created.
 */
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class LoadingImage : Sce.PlayStation.HighLevel.UI.Widget
	{
		private const float interval = 220f;
		private const int imageNumber = 4;

		// Images
		private ImageBox background;
		private ImageBox[] images;
		/// <summary>
		/// Time left before the next frame change, in the same units as elapsedTime.
		/// </summary>
		private float nextTime;
		private int currentImage;

		public LoadingImage ()
		{
			// Set Image Size
			SetSize (UISystem.GraphicsContext.Screen.Width, UISystem.GraphicsContext.Screen.Height);
			SetPosition (0.0f, 0.0f);

			// Background Setting
			background = new ImageBox ();
			background.Image = new ImageAsset (Util.name ("/Application/assets/loading_bg.png"));
			background.SetPosition (Util.offsetX + 0.0f, Util.offsetY + 0.0f);
			background.SetSize (Util.baseWidth*Util.renderScale, Util.baseHeight*Util.renderScale);
			this.AddChildLast (background);

			// Other images
			images = new ImageBox[imageNumber];
			for (int i = 0; i < imageNumber; i++) {
				images [i] = new ImageBox ();
				images [i].Image = new ImageAsset (Util.name ("/Application/assets/loading01_0" + i + ".png"));
				// Each frame is placed 20 base units in from the right and bottom edges of the
				// base area. The position is then scaled by Util.renderScale and shifted by the
				// screen offsets.
				images [i].SetPosition (Util.offsetX + (Util.baseWidth - (images [i].Image.Width + 20.0f))*Util.renderScale, Util.offsetY + (Util.baseHeight - (images [i].Image.Height + 20.0f))*Util.renderScale);
				images [i].SetSize (images [i].Image.Width*Util.renderScale, images [i].Image.Height*Util.renderScale);
				images [i].Visible = false;
				this.AddChildLast (images [i]);
			}
			// Only frame 0 starts visible, which matches currentImage = 0.
			images [0].Visible = true;

			// Time Init
			nextTime = interval;
			currentImage = 0;
		}

		// Change image
		protected override void OnUpdate (float elapsedTime)
		{
			base.OnUpdate (elapsedTime);
			nextTime -= elapsedTime;
			// When the timer expires it resets to the full interval rather than carrying over the
			// overshoot. The index wraps from 3 back to 0, and exactly one frame is left visible.
			if (nextTime < 0.0f) {
				nextTime = interval;
				currentImage++;
				if (currentImage >= imageNumber) {
					currentImage = 0;
				}
				for(int i=0; i<imageNumber; i++)
				{
					if(i == currentImage)
					{
						images[i].Visible = true;
					}
					else
					{
						images[i].Visible = false;
					}
				}
			}
		}

		protected override void DisposeSelf ()
		{
			base.DisposeSelf ();
			background.Image.UnloadFromCache ();
			background.Image.Dispose ();
			background.Dispose ();
			foreach (ImageBox image in images) {
				image.Image.UnloadFromCache ();
				image.Image.Dispose ();
				image.Dispose ();
			}
		}
	}
}
