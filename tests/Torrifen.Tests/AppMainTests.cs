/*
 * Run starts the built game as its own dotnet process, writes commands to stdin and returns what
 * the game prints. The tests compare that output with the expected lines for scene changes, BGM
 * and look dumps. Other tests drive the game in-process through Play and then start a process to
 * see what survives a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using Torrifen;
using Xunit;

namespace Torrifen.Tests
{
	// AppMain and the screens around the stage select: start, Option, Help, About, save data.
	public class AppMainTests
	{
		// Design points (1280x720) of the stage select's buttons and the screens' back button.
		const float AboutX = 439, HelpX = 639, OptionX = 839, MenuY = 467, BackX = 1182, BackY = 90;

		// Starts the built game as users do, commands on stdin; returns what it prints.
		static string Run(string input)
		{
			// The game is expected next to the test assembly.
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Torrifen.dll")) {
				RedirectStandardInput = true,
				RedirectStandardOutput = true
			};
			using (Process p = Process.Start(start)) {
				p.StandardInput.Write(input);
				// Closing stdin ends the input, which ends the game, so ReadToEnd returns once the
				// process exits.
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				// A game that runs past 60 s fails the test.
				Assert.True(p.WaitForExit(60000));
				return output;
			}
		}

		static string Text(string name)
		{
			// Quotes the whole text asset as the text attribute that a look dump prints for a
			// label.
			return "text=\"" + File.ReadAllText(Util.name("/Application/assets/text/" + name + ".txt")) + "\"";
		}

		[Fact]
		public void FirstStartShowsStageSelectAndLeavesSaveData()
		{
			// With no save file this is a first start, which formats and writes a new one.
			File.Delete(Play.SaveFile);
			string top = "/Application/assets/top/";
			string expected = "bgm play: /Application/assets/sound/select_sound.mp3\nscene: SelectScene\nlook: SelectScene\n"
				+ "ImageBox name=backgroundImage x=0 y=2 w=960 h=540 image=" + top + "stageselect_bg.png\n";
			// Stage buttons sit 153.75 apart, and on fresh data only stage 1 is unlocked.
			string[] x = { "97.5", "251.25", "405", "558.75", "712.5" };
			for (int i = 1; i <= 5; i++)
				expected += "Button name=" + i + " x=" + x[i - 1] + " y=213.5 w=150 h=96.75 image=" + top + "button_stage" + i + (i == 1 ? "" : "_lock") + ".png\n";
			expected += "Button name=helpButton x=420 y=332 w=118.5 h=40.5 image=" + top + "button_help.png\n"
				+ "Button name=optionButton x=570 y=332 w=118.5 h=40.5 image=" + top + "button_option.png\n"
				+ "Button name=aboutButton x=270 y=332 w=118.5 h=40.5 image=" + top + "button_about.png\n";
			Assert.Equal(expected, Run("look\n"));
			Assert.Equal(144, new FileInfo(Play.SaveFile).Length);
		}

		[Fact]
		public void OptionShowsRecordsAndItsSoundChoiceOutlastsARestart()
		{
			Play.Start();
			Play.TapDesign(OptionX, MenuY);
			Play.Frames(12);
			string[] look = Play.Look().Split('\n');
			// Five record numbers, one per stage button.
			Assert.Equal(5, Array.FindAll(look, line => line.StartsWith("  DrawNumber ")).Length);
			// Design points 758,540 and 508,540 turn sound off and on; the last tap leaves it off
			// before going back.
			Play.TapDesign(758, 540);
			Assert.EndsWith("bgm stop: /Application/assets/sound/select_sound.mp3\n", Play.Output);
			Play.TapDesign(508, 540);
			Assert.EndsWith("bgm play: /Application/assets/sound/select_sound.mp3\n", Play.Output);
			Play.TapDesign(758, 540);
			Play.TapDesign(BackX, BackY);
			Assert.EndsWith("bgm stop: /Application/assets/sound/select_sound.mp3\nscene: SelectScene\n", Play.Output);

			// started again: no BGM, the off button still chosen
			string output = Run("tap 629 352\nwait 12\nlook\n");
			// 629,352 is the Option button in screen pixels, since Run sends raw taps: 839 x 0.75
			// = 629.25 and 467 x 0.75 + 2 = 352.25, the 2 matching the y=2 of the dumps.
			Assert.StartsWith("scene: SelectScene\nscene: OptionScene\n", output);
			Assert.Contains("SoundOffButton x=501 y=384.5 w=135 h=45 image=/Application/assets/off_1.png\n", output);
		}

		[Fact]
		public void HelpShowsItsImageAndGoesBack()
		{
			Play.Start();
			Play.TapDesign(HelpX, MenuY);
			Play.Frames(12);
			Assert.Contains("  ImageBox name=HelpImage x=0 y=2 w=960 h=540 image=/Application/assets/game_help.png\n", Play.Look());
			Play.TapDesign(BackX, BackY);
			Assert.EndsWith("bgm play: /Application/assets/sound/select_sound.mp3\nscene: SelectScene\n", Play.Output);
		}

		[Fact]
		public void AboutShowsPolicyAndContactAndBackLeavesADetailFirst()
		{
			Play.Start();
			Play.TapDesign(AboutX, MenuY);
			Play.Frames(12);
			// Opens an About detail holding the agreements and the policy.
			Play.TapDesign(640, 269);
			string look = Play.Look();
			foreach (string file in new[] { "agreement1", "agreement2", "policy" })
				Assert.Contains(Text(file), look);
			Play.TapDesign(BackX, BackY);
			look = Play.Look();
			Assert.StartsWith("look: AboutScene\n", look);
			Assert.DoesNotContain("Label", look);
			Play.TapDesign(640, 459);
			Assert.Contains(Text("contact"), Play.Look());
			Play.TapDesign(BackX, BackY);
			Play.TapDesign(BackX, BackY);
			Assert.EndsWith("scene: SelectScene\n", Play.Output);
		}

		[Fact]
		public void SavedDataLoadsAtStartUnlessItsChecksumFails()
		{
			Play.Start();
			OptionManager.SetPurchasedStage(3, true);
			new UserBasicInfo().save();
			Assert.Contains("button_stage3.png", Run("look\n"));

			byte[] data = File.ReadAllBytes(Play.SaveFile);
			// One changed byte fails the checksum, so the saved purchase is dropped and stage 3 is
			// locked again.
			data[136]++;
			File.WriteAllBytes(Play.SaveFile, data);
			Assert.Contains("button_stage3_lock.png", Run("look\n"));
		}
	}
}
