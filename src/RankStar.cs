/*
 * A widget that draws a row of five stars, lighting each star whose per-stage score threshold is
 * met, and keeps a 5:1 width-to-height ratio. Callers set starImageOn and starImageOff first.
 * SetRankNumber then picks an image for each star and sizes it, and disposal frees both images.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;

namespace Torrifen
{
	public class RankStar : Sce.PlayStation.HighLevel.UI.Widget
	{
		private const int starNumber = 5;
		public ImageAsset starImageOn;
		public ImageAsset starImageOff;
		private UISprite[] starSprites;
		private readonly List<int[]> scoreLevelList = new List<int[]>();

		public RankStar ()
		{
			// There is one table per stage, indexed by stage minus one. A star lights when the
			// score reaches its threshold, so a score of 1 already lights the first star.
			scoreLevelList.Add(new []{1, 200, 300, 400, 500});
			scoreLevelList.Add(new []{1, 150, 250, 350, 450});
			scoreLevelList.Add(new []{1, 150, 250, 350, 450});
			scoreLevelList.Add(new []{1, 100, 200, 300, 400});
			scoreLevelList.Add(new []{1, 100, 200, 300, 400});

			// Setup UISprite
			starSprites = new UISprite[starNumber];
			for (int i = 0; i < starNumber; i++) {
				starSprites [i] = new UISprite (1);
				starSprites[i].ShaderType = ShaderType.Texture;
				this.RootUIElement.AddChildLast (starSprites [i]);
			}
		}

		public RankStar (float width) : this()
		{
			this.Width = width;
		}

		protected override void DisposeSelf ()
		{
			base.DisposeSelf ();
			starImageOn.UnloadFromCache ();
			starImageOn.Dispose ();
			starImageOff.UnloadFromCache ();
			starImageOff.Dispose ();
		}

		public void SetRankNumber (int stage, int score)
		{
			var rankArray = scoreLevelList[stage-1];
			for (int i = 0; i < starNumber; i++) {
				// Example for stage 1 with a score of 320: thresholds 1, 200 and 300 are met, so
				// three stars are on and two are off.
				if (score >= rankArray[i]) {
					//score is in range, dispOn
					starSprites [i].Image = starImageOn;
				} else {
					//score is out range, dispOff
					starSprites [i].Image = starImageOff;
				}
				UISpriteUnit unit = starSprites [i].GetUnit (0);
				// Each star is a square with side Width / 5. A width of 300 gives 60-by-60 squares
				// at x = 0, 60, 120, 180 and 240.
				unit.SetSize (this.Width / starNumber, this.Height);
				unit.SetPosition (i * unit.Width, 0);
			}
		}

		public override float Width {
			get {
				return base.Width;
			}set {
				base.Width = value;
				// This sets base.Height directly rather than the overriding Height, so the two
				// setters do not call each other.
				base.Height = this.Width / starNumber;
			}
		}

		public override float Height {
			get {
				return base.Height;
			}set {
				base.Height = value;
				base.Width = value * starNumber;
			}
		}
	}
}
