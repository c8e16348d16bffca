using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.Physics2D;

namespace Torrifen
{
	public class Torrifen
	{
		static private AppMain appMain;
		/// <summary>
		/// The 60 fps cap is set before Run takes over control, so it applies from the first frame.
		/// </summary>
		public static void Main (string[] args)
		{
			// Create an instance of the AppMain class,
			// the starting point of this application
			appMain = new AppMain ();

			// Set 60fps for playback up limmit
			appMain.SetUpperLimitFps (60);

			// Hand over control to appMain class instance
			appMain.Run (args);
		}
	}
}
