/*
 * Keeps one looping background track for the whole program in static fields; SetBGM swaps the
 * track only when the path changes, while SetVolume, SetOn, Play and Stop act on the player it
 * made, so SetBGM must be called first.
 */
using System;
using Sce.PlayStation.Core.Audio;

namespace Torrifen
{
	public static class AudioManager
	{
		static private string currentKey = "";
		static private BgmPlayer currentPlayer = null;
		static private Bgm currentBgm;

		static public void SetBGM (String filePath)
		{
			if (currentKey.CompareTo (filePath) == 0) {
				return;
			}
			currentKey = filePath;

			if (currentPlayer != null) {
				currentBgm.Dispose ();
				currentPlayer.Dispose ();
			}
			currentBgm = new Bgm (filePath);
			currentPlayer = currentBgm.CreatePlayer ();
			currentPlayer.Loop = true;
			currentPlayer.Volume = 0.4f;
		}

		static public void SetVolume (float volume)
		{
			currentPlayer.Volume = volume;
		}

		static public void SetOn (bool on)
		{
			if (on) {
				currentPlayer.Play ();
			} else {
				currentPlayer.Stop ();
			}
		}

		static public void Play ()
		{
			// Starts playback only when the sound option returns true.
			bool sound = OptionManager.GetSoundVolume ();
			if (sound) {
				currentPlayer.Play ();
			}
		}

		static public void Stop ()
		{
			currentPlayer.Stop ();
		}
	}
}
