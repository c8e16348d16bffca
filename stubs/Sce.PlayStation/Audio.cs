// Stand-in for the PSM SDK (Sce.PlayStation.Core.Audio): nothing is decoded or heard;
// the players keep their state and print a line when they start or stop.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Audio
{
	public class Bgm : IDisposable
	{
		internal string Filename;

		public Bgm (string filename)
		{
			if (!File.Exists (filename))
				throw new FileNotFoundException ("no such file: " + filename, filename);
			Filename = filename;
		}

		public BgmPlayer CreatePlayer ()
		{
			return new BgmPlayer (Filename);
		}

		public void Dispose ()
		{
		}
	}

	public class BgmPlayer : IDisposable
	{
		string filename;
		internal bool Playing;

		internal BgmPlayer (string filename)
		{
			this.filename = filename;
		}

		/// <summary>
		/// Loop and Volume are only stored here; in the SDK they set repeating and loudness of real
		/// playback.
		/// </summary>
		public bool Loop { get; set; }
		public float Volume { get; set; }

		public void Play ()
		{
			Playing = true;
			Console.WriteLine ("bgm play: " + filename);
		}

		public void Stop ()
		{
			if (!Playing)
				return;
			Playing = false;
			Console.WriteLine ("bgm stop: " + filename);
		}

		public void Dispose ()
		{
			Stop ();
		}
	}

	public class Sound : IDisposable
	{
		internal string Filename;

		public Sound (string filename)
		{
			if (!File.Exists (filename))
				throw new FileNotFoundException ("no such file: " + filename, filename);
			Filename = filename;
		}

		public SoundPlayer CreatePlayer ()
		{
			return new SoundPlayer (Filename);
		}

		public void Dispose ()
		{
		}
	}

	public class SoundPlayer : IDisposable
	{
		string filename;

		internal SoundPlayer (string filename)
		{
			this.filename = filename;
		}

		public bool Loop { get; set; }
		public float Volume { get; set; }

		public void Play ()
		{
			Console.WriteLine ("sound play: " + filename);
		}

		public void Dispose ()
		{
		}
	}
}
