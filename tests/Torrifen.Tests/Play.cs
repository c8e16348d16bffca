using System.Collections.Generic;
using System.IO;
using System.Threading;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.UI;
using Torrifen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrifen.Tests
{
	// Drives the game in-process as AppMain does: 60 frames a second, touches through UISystem.
	public static class Play
	{
		public const string SaveFile = "/Documents/savedata.dat";
		static StringWriter output;

		public static string Output { get { return output.ToString(); } }

		// A first run: no save data, the stage select shown.
		public static void Start()
		{
			output = new StringWriter();
			System.Console.SetOut(output);
			GraphicsContext graphics = new GraphicsContext();
			UISystem.Initialize(graphics);
			Util.initailze(graphics.Screen.Width, graphics.Screen.Height);
			File.Delete(SaveFile);
			new UserBasicInfo().format();
			OptionManager.FileLoaded = false;
			UISystem.SetScene(new SelectScene());
			Frames(1);
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame(new List<TouchData>());
		}

		public static void Tap(float x, float y)
		{
			Touch(x, y, TouchStatus.Down);
			Touch(x, y, TouchStatus.Up);
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Touch(x1, y1, TouchStatus.Down);
			for (int i = 1; i <= 5; i++)
				Touch(x1 + (x2 - x1) * i / 5, y1 + (y2 - y1) * i / 5, TouchStatus.Move);
			Touch(x2, y2, TouchStatus.Up);
		}

		// Taps a point given in the 1280x720 design space of the screens.
		public static void TapDesign(float dx, float dy)
		{
			Tap(Util.offsetX + dx * Util.renderScale, Util.offsetY + dy * Util.renderScale);
		}

		public static string Look()
		{
			int from = output.GetStringBuilder().Length;
			UISystem.Look();
			return Output.Substring(from);
		}

		static void Touch(float x, float y, TouchStatus status)
		{
			Frame(new List<TouchData> { new TouchData(x, y, status) });
		}

		static void Frame(List<TouchData> touches)
		{
			UISystem.Update(touches);
			UISystem.Render();
			Thread.Sleep(16);
		}
	}
}
