// Stand-in for the PSM SDK (Sce.PlayStation.Core.Input): the touch panel reads its touches
// from standard input, one command a line: tap X Y, drag X1 Y1 X2 Y2, wait N, look.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sce.PlayStation.Core.Input
{
	public enum TouchStatus
	{
		None,
		Down,
		Move,
		Up
	}

	public struct TouchData
	{
		public float X;
		public float Y;
		public TouchStatus Status;

		public TouchData (float x, float y, TouchStatus status)
		{
			X = x;
			Y = y;
			Status = status;
		}
	}

	public static class Touch
	{
		const int dragSteps = 5;
		static Queue<List<TouchData>> frames = new Queue<List<TouchData>> ();

		// The touches of this frame. At the end of input the device is switched off.
		public static List<TouchData> GetData (int deviceIndex)
		{
			while (frames.Count == 0) {
				string line = Console.In.ReadLine ();
				if (line == null) {
					Console.Out.Flush ();
					System.Environment.Exit (0);
				}
				Read (line);
			}
			return frames.Dequeue ();
		}

		static void Read (string line)
		{
			string[] w = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				return;
			float[] n = new float[w.Length - 1];
			for (int i = 1; i < w.Length; i++)
				if (!float.TryParse (w [i], NumberStyles.Float, CultureInfo.InvariantCulture, out n [i - 1])) {
					Console.WriteLine ("touch: bad number in: " + line);
					return;
				}
			switch (w [0]) {
			case "tap":
				if (n.Length < 2)
					break;
				Add (n [0], n [1], TouchStatus.Down);
				Add (n [0], n [1], TouchStatus.Up);
				return;
			case "drag":
				if (n.Length < 4)
					break;
				Add (n [0], n [1], TouchStatus.Down);
				for (int i = 1; i <= dragSteps; i++)
					Add (n [0] + (n [2] - n [0]) * i / dragSteps, n [1] + (n [3] - n [1]) * i / dragSteps, TouchStatus.Move);
				Add (n [2], n [3], TouchStatus.Up);
				return;
			case "wait":
				if (n.Length < 1)
					break;
				for (int i = 0; i < (int)n [0]; i++)
					frames.Enqueue (new List<TouchData> ());
				return;
			case "look":
				Sce.PlayStation.HighLevel.UI.UISystem.Look ();
				return;
			}
			Console.WriteLine ("touch: unknown command: " + line);
		}

		static void Add (float x, float y, TouchStatus status)
		{
			frames.Enqueue (new List<TouchData> { new TouchData (x, y, status) });
		}
	}
}
