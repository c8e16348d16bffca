/*
 * Keeps game-wide settings in static fields that every caller shares: a sound on/off flag, a
 * loaded-file flag, and per-stage tables of score and purchase state. The static constructor seeds
 * stages 1 to 5 with no score, and only stage 1 starts purchased.
 */
using System.Collections.Generic;

namespace Torrifen
{
	public static class OptionManager
	{
		private static bool soundVolume;
		private static bool fileLoaded;
		private static Dictionary<int, int> stageScore;
		private static Dictionary<int, bool> stagePurchase;

		static OptionManager()
		{
			soundVolume = true;
			fileLoaded = false;

			// A score of -1 marks a stage with no recorded result; the option screen shows it as
			// 0.
			stageScore = new Dictionary<int, int>()
			{ 
				{ 1, -1 },
				{ 2, -1 },
				{ 3, -1 },
				{ 4, -1 },
				{ 5, -1 }
			};

			stagePurchase = new Dictionary<int, bool>()
			{ 
				{ 1, true },
				{ 2, false },
				{ 3, false },
				{ 4, false },
				{ 5, false }
			};
		}

		public static void SetSoundVolume(bool volume)
		{
			if( soundVolume != volume ) soundVolume = volume;
		}

		public static bool GetSoundVolume()
		{
			return soundVolume;
		}

		/// <summary>
		/// Reading a stage outside 1 to 5 throws KeyNotFoundException, whereas the setters add such
		/// a key.
		/// </summary>
		public static int GetStageScore(int number)
		{
			return stageScore[number];
		}

		public static void SetStageScore(int number, int score)
		{
			stageScore[number] = score;
		}

		public static bool IsPurchasedStage(int number)
		{
			return stagePurchase[number];
		}

		public static void SetPurchasedStage(int number, bool purchased)
		{
			stagePurchase[number] = purchased;
		}

		public static bool FileLoaded
		{
			get
			{
				return fileLoaded;
			}
			set
			{
				fileLoaded = value;
			}
		}
	}
}
