/*
 * Sets up the graphics context and UI, gives Util the screen size before any scene exists, and
 * formats save data when no save file is found. It then shows the stage select and runs an endless
 * frame loop: touch goes to the UI, the UI renders, buffers swap, UserBasicInfo gets a chance to
 * save, and the loop sleeps out what is left of frameTime.
 */
using System.IO;
using System.Threading;
using System.Diagnostics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;

namespace Torrifen
{
	public class AppMain
	{
		const string SAVE_FILE = "/Documents/savedata.dat";

		private GraphicsContext graphics;
		private UserBasicInfo userBasicInfo;
		private int frameTime = 1000 / 60;	// ms

		public void SetUpperLimitFps(int fps)
		{
			// Integer division: 60 gives 16 ms, about 62 frames a second; 0 throws.
			frameTime = 1000 / fps;
		}

		public void Run(string[] args)
		{
			graphics = new GraphicsContext ();
			UISystem.Initialize (graphics);

			// every scene reads it: before the first scene
			Util.initailze (graphics.Screen.Width, graphics.Screen.Height);

			userBasicInfo = new UserBasicInfo ();
			if (!File.Exists (SAVE_FILE)) {
				// only at the very first start
				userBasicInfo.format ();
			}

			UISystem.SetScene (new SelectScene ());

			// the end of input ends the program (Touch.GetData)
			Stopwatch stopWatch = new Stopwatch ();
			while (true) {
				stopWatch.Restart ();
				UISystem.Update (Touch.GetData (0));
				UISystem.Render ();
				graphics.SwapBuffers ();
				userBasicInfo.intervalSave ();

				int rest = frameTime - (int)stopWatch.ElapsedMilliseconds;
				if (rest > 0) {
					Thread.Sleep (rest);
				}
			}
		}
	}
}
