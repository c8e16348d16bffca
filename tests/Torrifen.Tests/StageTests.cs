using System;
using System.Linq;
using System.Text.RegularExpressions;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;
using Xunit;

namespace Torrifen.Tests
{
	public class StageTests
	{
		// A Stage01 built into the loaded GameScene, with its protected rules in reach.
		class Probe : Stage01
		{
			/// <summary>
			/// The cast holds only once GameScene is current, which Load waits for.
			/// </summary>
			Probe() : base((GameScene)UISystem.CurrentScene, Util.renderScale, new ImageAssetManager("GameScene1", 1), 0)
			{
				SetupTrigger(Util.renderScale);
			}

			public static Probe Load()
			{
				Play.Start();
				// Screen (170, 260) is about design (230, 346), stage 1's button.
				Play.Tap(170, 260);
				Play.Frames(5);
				return new Probe();
			}

			public int Next(int time)
			{
				SetNextItem(time);
				return currentItem;
			}

			public void Drop(float x, float y, int item)
			{
				currentItem = item;
				AddItemBody(new Vector2(x, y), 0, 0);
			}

			/// <summary>
			/// Divided by screenScale, back to the scale-free units that Drop takes.
			/// </summary>
			public float LastY { get { return sceneBodies[numBody - 1].position.Y / screenScale; } }

			public void Step(int n)
			{
				for (int i = 0; i < n; i++) {
					// Click index -1: nothing is being dragged.
					Simulate(-1, new Vector2(0, 0), new Vector2(0, 0));
					objectUpdate(0, Util.renderScale);
				}
			}
		}

		// The next item shown in the frame.
		static string Preview()
		{
			return Play.Look().Split('\n').Single(l => l.StartsWith("ImageBox") && Regex.IsMatch(l, @"game_stage\d_0\d"));
		}

		[Theory, InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(5)]
		public void AStageIsPlayedByDraggingItemsOntoTheStand(int stage)
		{
			Play.Start();
			if (stage > 1)	// stage 1 is open from the first start
				OptionManager.SetPurchasedStage(stage, true);
			UISystem.SetScene(new SelectScene());
			Play.TapDesign(230 + 205 * (stage - 1), 346);
			// 200 frames let the ready dialog appear and close.
			Play.Frames(200);
			Assert.Contains("dialog shown: GameReadyDialog", Play.Output);
			Assert.Contains("dialog hidden: GameReadyDialog", Play.Output);
			string stand = Play.Items().Single();
			Assert.Equal(0, Play.Hud().score);

			// the first item (a Torrifen one, 50) dropped above the stand falls onto it and lands
			Play.Drag(877, 90, 480, Play.Field(stand, "y") - 100);
			Assert.Equal(50, Play.Hud().score);
			string falling = Play.Items()[1];
			Play.Frames(90);
			string[] rest = Play.Items();
			string landed = rest[1];
			// The look's y grows downward, so a greater y means the item fell.
			Assert.True(Play.Field(landed, "y") > Play.Field(falling, "y"));
			Assert.Contains("sound play: /Application/assets/sound/game_sound_torrifen.wav", Play.Output);

			// onto it: refused, the item goes back to its frame
			string preview = Preview();
			// The centre of the landed item.
			Play.Drag(877, 90, Play.Field(landed, "x") + Play.Field(landed, "w") / 2, Play.Field(landed, "y") + Play.Field(landed, "h") / 2);
			Assert.Equal(rest, Play.Items());
			Assert.Equal(50, Play.Hud().score);
			// The same image, back in its frame at the right of the 960-wide screen.
			Assert.Equal(preview.Split(' ').Last(), Preview().Split(' ').Last());
			Assert.InRange(Play.Field(Preview(), "x"), 810, 960);

			// beside the stand: counted, then it falls away and its score is taken back (a stack at the top may zoom out)
			Play.Drag(877, 90, 30, 175);
			Assert.True(Play.Hud().score > 50);
			Play.Frames(100);
			Assert.Equal(50, Play.Hud().score);
			// Only the images are compared, as a zoom may move the items.
			Assert.Equal(rest.Select(l => l.Split(' ').Last()), Play.Items().Select(l => l.Split(' ').Last()));
		}

		// Torrifen items come in list order, each once it is due (k * 1666 ms), then the cumulative rates pick.
		[Fact]
		public void NextItemFollowsTheTorrifenScheduleThenTheRates()
		{
			Probe s = Probe.Load();
			// The first item is ready once the stage loads.
			Assert.Equal(2, s.CurrentItem);
			s.Next(1000);
			Assert.Equal(3, s.Next(1666));
			s.Next(3000);
			// 9999 / 1666 = 6 intervals, so the scheduled items are all due and come one per call.
			Assert.Equal(new[] { 2, 3, 2, 3 }, new[] { s.Next(9999), s.Next(9999), s.Next(9999), s.Next(9999) });

			int[] count = new int[4];
			for (int i = 0; i < 4000; i++)
				count[s.Next(30000)]++;
			int[] percent = { 35, 35, 15, 15 };
			for (int i = 0; i < 4; i++)
				Assert.InRange(count[i] / 40f, percent[i] - 3, percent[i] + 3);
		}

		// The current item fits where nothing but the top trigger is; not on the stand or another item.
		[Fact]
		public void CheckInsideBodyFindsWhatTheItemWouldOverlap()
		{
			Probe s = Probe.Load();
			// False means it fits: nothing but the top trigger is there.
			Assert.False(s.CheckInsideBody(new Vector2(0, 250)));
			Assert.False(s.CheckInsideBody(new Vector2(-600, 0)));
			Assert.True(s.CheckInsideBody(new Vector2(0, -100)));
			s.Drop(0, 250, 2);
			Assert.True(s.CheckInsideBody(new Vector2(0, 250)));
			// At 500 only the top trigger is met, which does not count.
			Assert.False(s.CheckInsideBody(new Vector2(0, 500)));
		}

		// An item falling past the stand keeps its score while in view, and loses it once below;
		// releasing the stage (Retry, Top) takes the rest off the screen.
		[Fact]
		public void ItemsLeaveTheScreenBelowTheViewOrOnRelease()
		{
			Probe s = Probe.Load();
			s.Drop(0, 250, 2);
			// Item 0 beside the stand falls past it.
			s.Drop(-600, 0, 0);
			s.Step(47);
			Assert.InRange(s.LastY, -472, -272);
			// 60 - 50: the item beside the stand counts 10 while in view.
			Assert.Equal(60, s.Score);
			s.Step(40);
			Assert.Equal(50, s.Score);
			Assert.DoesNotContain(Play.Items(), l => l.Contains("game_stage1_01"));
			s.ReleaseScene();
			Assert.Single(Play.Items());
		}

		// Only a landed item reaching the top trigger sets IsTrigger; the trigger follows the view's top edge.
		[Fact]
		public void ALandedStackReachingTheTopSetsTheTrigger()
		{
			Probe s = Probe.Load();
			s.Drop(0, 420, 2);
			s.Step(1);
			// Still falling after one step: not landed, so no trigger.
			Assert.False(s.IsTrigger);
			s.Step(90);
			Assert.False(s.IsTrigger);
			// Dropped onto the first item, the stack reaches the trigger.
			s.Drop(0, 330, 2);
			s.Step(90);
			Assert.True(s.IsTrigger);
			s.IsTrigger = false;
			// A smaller scale moves the trigger with the view's top edge, away from the stack.
			s.SetupTrigger(0.55f);
			s.Step(1);
			Assert.False(s.IsTrigger);
		}
	}
}
