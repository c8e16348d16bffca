using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
			// The stub players print here, so bgm and sound lines land in Output.
			System.Console.SetOut(output);
			GraphicsContext graphics = new GraphicsContext();
			UISystem.Initialize(graphics);
			Util.initailze(graphics.Screen.Width, graphics.Screen.Height);
			// The delete and the format give the state of a first run.
			File.Delete(SaveFile);
			new UserBasicInfo().format();
			// Without this, SelectScene would not read the save again.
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
			// A tap takes two frames: down, then up.
			Touch(x, y, TouchStatus.Down);
			Touch(x, y, TouchStatus.Up);
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Touch(x1, y1, TouchStatus.Down);
			// Five Move frames at fifths of the way, then Up at the end: seven frames in all.
			for (int i = 1; i <= 5; i++)
				Touch(x1 + (x2 - x1) * i / 5, y1 + (y2 - y1) * i / 5, TouchStatus.Move);
			Touch(x2, y2, TouchStatus.Up);
		}

		// Taps a point given in the 1280x720 design space of the screens.
		public static void TapDesign(float dx, float dy)
		{
			// With renderScale 0.75, design x 839 becomes offsetX + 629.25.
			Tap(Util.offsetX + dx * Util.renderScale, Util.offsetY + dy * Util.renderScale);
		}

		public static string Look()
		{
			// Only what this look prints is returned, not earlier output.
			int from = output.GetStringBuilder().Length;
			UISystem.Look();
			return Output.Substring(from);
		}

		// How often part stands in text.
		public static int Count(string text, string part)
		{
			// Escape makes dots and the like literal. Matches do not overlap.
			return Regex.Matches(text, Regex.Escape(part)).Count;
		}

		// Runs frames until the line has been printed that often since Start (50 s at most).
		public static void Until(string line, int times)
		{
			// 3000 frames of at least 16 ms each is about 50 s.
			for (int i = 0; i < 3000 && Count(Output, line) < times; i++)
				Frames(1);
			// Printing the line more often than asked also fails.
			Assert.True(Count(Output, line) == times, line + "\n" + Look());
		}

		// The look lines of the stage's drop items, the stand first.
		public static string[] Items()
		{
			return Look().Split('\n').Where(l => l.StartsWith("PhysicsDropItem")).ToArray();
		}

		// A number of a look line, e.g. its x.
		public static float Field(string line, string name)
		{
			// Invariant culture, so "1.5" parses in any locale. A field that is not there gives
			// FormatException.
			return float.Parse(Regex.Match(line, " " + name + "=([-0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
		}

		// The GameScene HUD: score (one DrawNumber a digit, ones first), record, time left.
		public static (long score, long record, long time) Hud()
		{
			string look = Look();
			// Numbers from a shown dialog would otherwise count as the HUD's.
			int d = look.IndexOf("\ndialog ");
			string scene = d < 0 ? look : look.Substring(0, d);
			List<long> t = Numbers(scene, "game_time_number.png");
			long score = 0;
			// All but the last time-strip number are score digits, ones first. E.g. [3, 2, 0, 45]
			// gives score 23 and time 45.
			for (int i = t.Count - 2; i >= 0; i--)
				score = score * 10 + t[i];
			return (score, Numbers(scene, "game_record_number.png")[0], t.Last());
		}

		// The numbers that the DrawNumbers with this digit strip show, read from their units' cells.
		public static List<long> Numbers(string look, string digits)
		{
			var numbers = new List<long>();
			bool inside = false;
			foreach (string line in look.Split('\n').Select(l => l.Trim())) {
				// Each sprite with this strip starts a new number; any other line ends it.
				if (line.StartsWith("UISprite ")) {
					inside = line.EndsWith("/" + digits);
					if (inside)
						numbers.Add(0);
				} else if (inside && line.StartsWith("UISpriteUnit ")) {
					float[] part = line.Substring(line.IndexOf("part=") + 5).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
					// A digit is the cell's offset over its width, e.g. part=60,0,20 reads 3.
					numbers[numbers.Count - 1] = numbers[numbers.Count - 1] * 10 + (long)(part[0] / part[2]);
				} else
					inside = false;
			}
			return numbers;
		}

		static void Touch(float x, float y, TouchStatus status)
		{
			Frame(new List<TouchData> { new TouchData(x, y, status) });
		}

		static void Frame(List<TouchData> touches)
		{
			UISystem.Update(touches);
			UISystem.Render();
			// Frames take real time, so the game's millisecond clocks move about 1/60 s a frame.
			Thread.Sleep(16);
		}
	}
}
