/*
 * Loads a stage's sound effects at fixed volumes and plays one by index when the sound option is
 * on. The constructor creates one non-looping player per sound, Play triggers it, and the
 * finalizer disposes the sounds and players.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Audio;

namespace Torrifen
{
	public class SoundManager
	{
		private Sound[] soundList;
		private SoundPlayer[] playerList;
		/// <summary>
		/// The number of loaded sounds. It stays 0 for a stage number outside 1 to 5, which leaves
		/// soundList null, playerList empty and the player loop skipped.
		/// </summary>
		private int soundNumber;
		private float[] volumeList;
		private float volumeDefault = 0.9f;

		public SoundManager (int stageNumber)
		{
			// Every stage loads the same two files, with index 0 at full volume and index 1 at
			// volumeDefault. The exception is stage 4, whose index 1 plays at 0.7.
			if(stageNumber == 1)
			{
				soundNumber = 2;
				soundList = new Sound [soundNumber];
				soundList [0] = new Sound ("/Application/assets/sound/game_sound_torrifen.wav");
				soundList [1] = new Sound ("/Application/assets/sound/game_sound_item.wav");							
				volumeList = new float[soundNumber];
				volumeList [0] = 1.0f;
				volumeList [1] = volumeDefault;
			}
			if(stageNumber == 2)
			{
				soundNumber = 2;
				soundList = new Sound [soundNumber];
				soundList [0] = new Sound ("/Application/assets/sound/game_sound_torrifen.wav");
				soundList [1] = new Sound ("/Application/assets/sound/game_sound_item.wav");			
				volumeList = new float[soundNumber];
				volumeList [0] = 1.0f;
				volumeList [1] = volumeDefault;
			}
			if(stageNumber == 3)
			{
				soundNumber = 2;
				soundList = new Sound [soundNumber];
				soundList [0] = new Sound ("/Application/assets/sound/game_sound_torrifen.wav");
				soundList [1] = new Sound ("/Application/assets/sound/game_sound_item.wav");
				volumeList = new float[soundNumber];
				volumeList [0] = 1.0f;
				volumeList [1] = volumeDefault;
			}
			if(stageNumber == 4)
			{
				soundNumber = 2;
				soundList = new Sound [soundNumber];
				soundList [0] = new Sound ("/Application/assets/sound/game_sound_torrifen.wav");
				soundList [1] = new Sound ("/Application/assets/sound/game_sound_item.wav");
				volumeList = new float[soundNumber];
				volumeList [0] = 1.0f;
				volumeList [1] = 0.7f;
			}
			if(stageNumber == 5)
			{
				soundNumber = 2;
				soundList = new Sound [soundNumber];
				soundList [0] = new Sound ("/Application/assets/sound/game_sound_torrifen.wav");
				soundList [1] = new Sound ("/Application/assets/sound/game_sound_item.wav");
				volumeList = new float[soundNumber];
				volumeList [0] = 1.0f;
				volumeList [1] = volumeDefault;
			}

			playerList = new SoundPlayer[soundNumber];
			for(int i=0; i<soundNumber; i++)
			{
				playerList [i] = soundList [i].CreatePlayer ();
				playerList [i].Loop = false;
				playerList [i].Volume = volumeList [i];
			}
		}

		/// <summary>
		/// Runs only when the object is garbage-collected, so the sounds stay loaded until then.
		/// </summary>
		~SoundManager ()
		{
			for(int i=0; i<soundNumber; i++)
			{
				soundList [i].Dispose ();
				playerList [i].Dispose ();
			}
		}

		public void Play(int index)
		{
			// The option value is a flag: true plays the sound and false skips it. index must be
			// below soundNumber.
			bool b = OptionManager.GetSoundVolume ();
			if (b) {
				playerList [index].Play ();
			}
		}
	}
}
