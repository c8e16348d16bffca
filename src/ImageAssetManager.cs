/*
 * Builds a string-keyed set of images for each scene, lets callers fetch images by key, checks
 * whether every image has finished loading, and releases them all. The constructor picks the set
 * from the scene name and stage number. FindImage and Ready are then used while the scene runs.
 * Dispose frees the assets and empties the set.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class ImageAssetManager 
	{
		/// <summary>
		/// Keys are bare file names, and each key is added only once, because Dictionary.Add throws
		/// on a duplicate key.
		/// </summary>
		private Dictionary<String, ImageAsset> imageDictionary;
		private Boolean allReady;

		public ImageAssetManager (String name, int stage)
		{
			imageDictionary = new Dictionary<string, ImageAsset> ();
			allReady = false;
			// An exact "SelectScene" match adds no images. Any name that begins with "GameScene"
			// loads the shared game images and then that stage's images. Any other name is only
			// logged, which leaves the set empty.
			if (name.CompareTo ("SelectScene") == 0) {
				this.SetImageSelectScene ();
			} else if (name.StartsWith("GameScene")) {
				this.SetImageGameScene (stage);
				this.SetImageStage (stage);
			} else {
				Console.WriteLine ("Name Error : " + name);
			}
		}


		private void SetImageSelectScene ()
		{
		}

		private void SetImageGameScene (int number)
		{
			String rankName;
			// Stage 4 loads game_score_2.png but still stores it under the key "game_score.png",
			// so callers use the same key for every stage.
			if (number == 4) {
				rankName = "game_score_2.png";
			} else {
				rankName = "game_score.png";
			}
			imageDictionary.Add ("game_curtain01.png", new ImageAsset (Util.name ("/Application/assets/game_curtain01.png"), true));
			imageDictionary.Add ("game_curtain02.png", new ImageAsset (Util.name ("/Application/assets/game_curtain02.png"), true));
			imageDictionary.Add ("game_frame.png", new ImageAsset (Util.name ("/Application/assets/game_frame.png"), true));
			imageDictionary.Add ("game_score.png", new ImageAsset (Util.name ("/Application/assets/" + rankName), true));
			imageDictionary.Add ("game_record.png", new ImageAsset (Util.name ("/Application/assets/game_record.png"), true));
			imageDictionary.Add ("game_time.png", new ImageAsset (Util.name ("/Application/assets/game_time.png"), true));
			imageDictionary.Add ("game_end_kira_01.png", new ImageAsset (Util.name ("/Application/assets/game_end_kira_01.png"), true));
			imageDictionary.Add ("game_end_kira_02.png", new ImageAsset (Util.name ("/Application/assets/game_end_kira_02.png"), true));
			imageDictionary.Add ("game_end_kira_03.png", new ImageAsset (Util.name ("/Application/assets/game_end_kira_03.png"), true));
			imageDictionary.Add ("game_end_kira_04.png", new ImageAsset (Util.name ("/Application/assets/game_end_kira_04.png"), true));
			imageDictionary.Add ("game_end_kira_05.png", new ImageAsset (Util.name ("/Application/assets/game_end_kira_05.png"), true));
		}

		private void SetImageStage (int number)
		{
			// A stage outside 1 to Util.stageNum adds nothing here, which leaves only the shared
			// game images. For example, stage 3 adds keys such as "game_stage3_bg.png" and
			// "game_stage3_dodai.png".
			if (number >= 1 && number <= Util.stageNum) {
				imageDictionary.Add ("game_stage" + number + "_bg.png", new ImageAsset (Util.name ("/Application/assets/game_stage" + number + "_bg.png"), true));
				imageDictionary.Add ("game_stage" + number + "_01.png", new ImageAsset (Util.name ("/Application/assets/game_stage" + number + "_01.png"), true));
				imageDictionary.Add ("game_stage" + number + "_02.png", new ImageAsset (Util.name ("/Application/assets/game_stage" + number + "_02.png"), true));
				imageDictionary.Add ("game_stage" + number + "_03.png", new ImageAsset (Util.name ("/Application/assets/game_stage" + number + "_03.png"), true));
				imageDictionary.Add ("game_stage" + number + "_04.png",  new ImageAsset (Util.name ("/Application/assets/game_stage" + number + "_04.png"),  true));
				imageDictionary.Add ("game_stage" + number + "_dodai.png",new ImageAsset (Util.name ("/Application/assets/game_stage" + number + "_dodai.png"),true));
			}
		}

		public void Dispose ()
		{
			// Each asset is removed from the cache before it is disposed. After Clear the manager
			// holds nothing, so Ready returns false and FindImage returns null.
			foreach (ImageAsset imageElement in imageDictionary.Values) {
				imageElement.UnloadFromCache ();
				imageElement.Dispose ();
			}
			imageDictionary.Clear ();
		}

		public ImageAsset FindImage (String key)
		{
			ImageAsset image = null;
			// A missing key returns null instead of throwing, so callers must check the result.
			if (imageDictionary.ContainsKey (key)) {
				image = imageDictionary [key];
			}
			return image;
		}

		public Boolean Ready ()
		{
			// An empty set counts as not ready, so a manager built for the select scene or for an
			// unknown name never reports ready.
			if (imageDictionary.Count == 0) {
				return false;
			}
			allReady = true;
			// The scan stops at the first asset whose Ready flag is false, and the result is also
			// kept in allReady.
			foreach (ImageAsset imageElement in imageDictionary.Values) {
				if (!imageElement.Ready) {
					allReady = false;
					break;
				}
			}
			return allReady;
		}
	}
}
