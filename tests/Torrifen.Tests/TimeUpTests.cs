/*
 * Plays stage 1 through two full timed games with Play, reads the HUD and the TimeUpDialog from
 * the look output, and checks score, record, stars and the save file. Two theories build a
 * TimeUpDialog directly for a chosen stage and score instead. Each test begins with Play.Start, so
 * the save file starts freshly formatted.
 */
using System;
using System.IO;
using Sce.PlayStation.HighLevel.UI;
using Xunit;

namespace Torrifen.Tests
{
	public class TimeUpTests
	{
		// Plays stage 1 twice to its end (30 real seconds each): Retry between, then Top and the records screen.
		[Fact]
		public void GameEndsWithScoreStarsAndRecord()
		{
			Play.Start();
			Play.TapDesign(230, 346);						// stage 1
			Play.Until("dialog hidden: GameReadyDialog", 1);
			// Before any drop the HUD reads score 0, record 0 and 30 seconds left.
			Assert.Equal((0L, 0L, 30L), Play.Hud());
			Play.Drag(877, 90, 480, 150);					// the first item (50 points) onto the stand
			Play.Frames(120);
			var hud = Play.Hud();
			Assert.Equal(50, hud.score);
			// Between 1 and 29 seconds shows the clock is running but the game is not yet over.
			Assert.InRange(hud.time, 1, 29);

			Play.Until("dialog shown: TimeUpDialog", 1);
			string end = DialogPart(Play.Look());
			// Only the dialog part is read, since the scene's HUD uses the same record digit
			// strip.
			Assert.Equal(new[] { 50L }, Play.Numbers(end, "game_score_number.png"));
			Assert.Equal(new[] { 50L }, Play.Numbers(end, "game_record_number.png"));
			Assert.Equal(1, Play.Count(end, "game_end_star_on.png"));
			Assert.Contains("RecordEffect", end);
			Assert.Equal(50, OptionManager.GetStageScore(1));
			Assert.Equal(50, SavedScore(1));

			Play.TapDesign(490, 590);						// Retry
			Assert.Contains("dialog hidden: TimeUpDialog", Play.Output);
			// Retry resets score and time, while the HUD record now shows the first game's 50.
			Assert.Equal((0L, 50L, 30L), Play.Hud());
			Play.Until("dialog hidden: GameReadyDialog", 2);

			// The second game scores 0: worse, not saved.
			Play.Until("dialog shown: TimeUpDialog", 2);
			end = DialogPart(Play.Look());
			Assert.Equal(new[] { 0L }, Play.Numbers(end, "game_score_number.png"));
			Assert.Equal(new[] { 50L }, Play.Numbers(end, "game_record_number.png"));
			Assert.Equal(0, Play.Count(end, "game_end_star_on.png"));
			Assert.DoesNotContain("RecordEffect", end);
			Assert.Equal(50, SavedScore(1));

			Play.TapDesign(790, 590);						// Top
			Assert.IsType<SelectScene>(UISystem.CurrentScene);
			Play.TapDesign(839, 467);						// Option: the five stage records
			// Stage 1 shows its 50; the other four stages show 0.
			Assert.Equal(new[] { 50L, 0, 0, 0, 0 }, Play.Numbers(Play.Look(), "game_score_number.png"));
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
			// 121 beats 120 and is saved; 120 only equals it and is not, so a record must be
			// strictly greater.
			Assert.Equal(new[] { saved ? score : 120L }, Play.Numbers(end, "game_record_number.png"));
			Assert.Equal(saved, end.Contains("RecordEffect"));
		}

		// Stars per stage: 1 point, then the stage's thresholds.
		[Theory]
		[InlineData(1, 0, 0)]
		[InlineData(1, 199, 1)]
		[InlineData(1, 500, 5)]
		[InlineData(4, 100, 2)]
		public void StarsFollowTheStageThresholds(int stageNumber, int score, int stars)
		{
			Play.Start();
			new TimeUpDialog(stageNumber, Util.renderScale, score, 999, new ImageAssetManager("GameScene" + stageNumber, stageNumber)).Show();
			string end = DialogPart(Play.Look());
			Assert.Equal(stars, Play.Count(end, "game_end_star_on.png"));
			// Lit and unlit stars together always number five.
			Assert.Equal(5 - stars, Play.Count(end, "game_end_star_off.png"));
		}

		static long SavedScore(int stage)
		{
			// Stage n's record is the 8-byte integer at offset 8 * n, so stage 1 reads bytes 8 to
			// 15.
			return BitConverter.ToInt64(File.ReadAllBytes(Play.SaveFile), 8 * stage);
		}

		static string DialogPart(string look)
		{
			// If the dialog is absent, IndexOf gives -1 and Substring throws, failing the test.
			return look.Substring(look.IndexOf("dialog TimeUpDialog"));
		}
	}
}
