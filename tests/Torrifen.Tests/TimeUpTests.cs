using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Sce.PlayStation.HighLevel.UI;
using Xunit;

namespace Torrifen.Tests
{
	public class TimeUpTests
	{
		// Plays stage 1 to its end (30 real seconds), then Retry, a second game, Top and the records screen.
		[Fact]
		public void GameEndsWithScoreStarsAndRecord()
		{
			Play.Start();
			Play.TapDesign(230, 346);						// stage 1
			Until("dialog hidden: GameReadyDialog", 1);
			Assert.Equal((0L, 0L, 30L), Hud(Play.Look()));
			Play.Drag(877, 90, 480, 150);					// the first item (50 points) onto the stand
			Play.Frames(120);
			var hud = Hud(Play.Look());
			Assert.Equal(50, hud.score);
			Assert.InRange(hud.time, 1, 29);

			Until("dialog shown: TimeUpDialog", 1);
			string end = DialogPart(Play.Look());
			Assert.Equal(new[] { 50L }, Numbers(end, "game_score_number.png"));
			Assert.Equal(new[] { 50L }, Numbers(end, "game_record_number.png"));
			Assert.Equal(1, Count(end, "game_end_star_on.png"));
			Assert.Contains("RecordEffect", end);
			Assert.Equal(50, OptionManager.GetStageScore(1));
			Assert.Equal(50, SavedScore(1));

			Play.TapDesign(490, 590);						// Retry
			Assert.Contains("dialog hidden: TimeUpDialog", Play.Output);
			Assert.Equal((0L, 50L, 30L), Hud(Play.Look()));
			Until("dialog hidden: GameReadyDialog", 2);

			// The second game, cut to 1 s (the test's own shortcut), scores 0: worse, not saved.
			object stage = typeof(GameScene).GetField("currentStage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UISystem.CurrentScene);
			typeof(Stage).GetField("timeLimit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(stage, 1000);
			Until("dialog shown: TimeUpDialog", 2);
			end = DialogPart(Play.Look());
			Assert.Equal(new[] { 0L }, Numbers(end, "game_score_number.png"));
			Assert.Equal(new[] { 50L }, Numbers(end, "game_record_number.png"));
			Assert.Equal(0, Count(end, "game_end_star_on.png"));
			Assert.DoesNotContain("RecordEffect", end);
			Assert.Equal(50, SavedScore(1));

			Play.TapDesign(790, 590);						// Top
			Assert.IsType<SelectScene>(UISystem.CurrentScene);
			Play.TapDesign(839, 467);						// Option: the five stage records
			Assert.Equal(new[] { 50L, 0, 0, 0, 0 }, Numbers(Play.Look(), "game_score_number.png"));
		}

		// A record is saved only when the score beats it.
		[Theory]
		[InlineData(121, true)]
		[InlineData(120, false)]
		public void RecordIsSavedOnlyWhenBeaten(int score, bool saved)
		{
			Play.Start();
			OptionManager.SetStageScore(2, 120);
			new TimeUpDialog(2, Util.renderScale, score, 120, new ImageAssetManager("GameScene2", 2)).Show();
			string end = DialogPart(Play.Look());
			Assert.Equal(saved ? score : 120, OptionManager.GetStageScore(2));
			Assert.Equal(saved ? score : -1, SavedScore(2));	// -1: the file as formatted
			Assert.Equal(new[] { saved ? score : 120L }, Numbers(end, "game_record_number.png"));
			Assert.Equal(saved, end.Contains("RecordEffect"));
		}

		// Stars per stage: 1 point, then the stage's thresholds.
		[Theory]
		[InlineData(1, 0, 0)]
		[InlineData(1, 1, 1)]
		[InlineData(1, 199, 1)]
		[InlineData(1, 200, 2)]
		[InlineData(1, 500, 5)]
		[InlineData(2, 150, 2)]
		[InlineData(3, 449, 4)]
		[InlineData(4, 100, 2)]
		[InlineData(5, 399, 4)]
		public void StarsFollowTheStageThresholds(int stageNumber, int score, int stars)
		{
			Play.Start();
			new TimeUpDialog(stageNumber, Util.renderScale, score, 999, new ImageAssetManager("GameScene" + stageNumber, stageNumber)).Show();
			string end = DialogPart(Play.Look());
			Assert.Equal(stars, Count(end, "game_end_star_on.png"));
			Assert.Equal(5 - stars, Count(end, "game_end_star_off.png"));
		}

		static void Until(string line, int times)
		{
			for (int i = 0; i < 2400 && Count(Play.Output, line) < times; i++)
				Play.Frames(1);
			Assert.Equal(times, Count(Play.Output, line));
		}

		static int Count(string text, string part)
		{
			return text.Split(part).Length - 1;
		}

		static long SavedScore(int stage)
		{
			return BitConverter.ToInt64(File.ReadAllBytes(Play.SaveFile), 8 * stage);
		}

		static string DialogPart(string look)
		{
			return look.Substring(look.IndexOf("dialog TimeUpDialog"));
		}

		// The GameScene HUD: score (one DrawNumber per digit, ones first), record, time left.
		static (long score, long record, long time) Hud(string look)
		{
			int d = look.IndexOf("\ndialog ");
			string scene = d < 0 ? look : look.Substring(0, d);
			List<long> t = Numbers(scene, "game_time_number.png");
			long score = 0;
			for (int i = t.Count - 2; i >= 0; i--)
				score = score * 10 + t[i];
			return (score, Numbers(scene, "game_record_number.png")[0], t.Last());
		}

		// The numbers the DrawNumbers with this digit strip show, read from their units' cells.
		static List<long> Numbers(string look, string digits)
		{
			var numbers = new List<long>();
			bool inside = false;
			foreach (string line in look.Split('\n').Select(l => l.Trim()))
			{
				if (line.StartsWith("UISprite "))
				{
					inside = line.EndsWith("/" + digits);
					if (inside)
						numbers.Add(0);
				}
				else if (inside && line.StartsWith("UISpriteUnit "))
				{
					float[] part = line.Substring(line.IndexOf("part=") + 5).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
					numbers[numbers.Count - 1] = numbers[numbers.Count - 1] * 10 + (long)(part[0] / part[2]);
				}
				else
					inside = false;
			}
			return numbers;
		}
	}
}
