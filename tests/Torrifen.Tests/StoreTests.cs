using Sce.PlayStation.Core.Services;
using Sce.PlayStation.HighLevel.UI;
using Torrifen;
using Xunit;

namespace Torrifen.Tests
{
	public class StoreTests
	{
		// Stage select -> locked stage 2 -> store -> stage 2's item (design coordinates).
		static void OpenPurchaseDialog()
		{
			Play.Start();
			// Stage 2's button (230 + 205), locked on a first start.
			Play.TapDesign(435, 346);
			Play.Frames(15);
			Play.TapDesign(763, 317);
		}

		// A restart: the stage select loads the save over the stale state in memory.
		static string Restart(bool stale)
		{
			// Memory is set against the save, so the look shows what the file holds.
			OptionManager.SetPurchasedStage(2, stale);
			OptionManager.FileLoaded = false;
			UISystem.SetScene(new SelectScene());
			return Play.Look();
		}

		[Fact]
		public void LockedStageOpensStoreAndUnpaidPurchaseLeavesItLocked()
		{
			OpenPurchaseDialog();
			string look = Play.Look();
			for (int n = 1; n <= 5; n++)
				Assert.Contains("text=\"Stage" + n + "\"", look);
			Assert.Contains("image=/Application/assets/game_store_purchase_stage2.png", look);

			Play.TapDesign(800, 516);	// Purchase
			Play.Frames(3);
			Play.TapDesign(1183, 93);	// close
			Play.TapDesign(763, 317);	// still for sale: the dialog opens again
			Play.TapDesign(1183, 93);
			Assert.Equal(2, Play.Count(Play.Output, "dialog hidden: PurchaseDialog"));
			// Without a valid ticket, Purchase shows no message.
			Assert.Equal(0, Play.Count(Play.Output, "StoreMessage"));

			Play.TapDesign(1181, 93);	// back
			Assert.Contains("button_stage2_lock.png", Play.Look());
			// Memory says bought, the save says not: locked.
			Assert.Contains("button_stage2_lock.png", Restart(true));
		}

		[Fact]
		public void PurchaseUnlocksOnlyAPaidTicket()
		{
			try {
				OpenPurchaseDialog();
				InAppPurchaseDialog.SetTicketValid("stage2");
				Play.TapDesign(800, 516);	// Purchase
				Play.Frames(3);
				Assert.Contains("dialog shown: StoreMessage", Play.Output);
				// Screen, not design, coordinates.
				Play.Tap(480, 317);	// OK closes the message and the purchase dialog
				Assert.Equal(1, Play.Count(Play.Output, "dialog hidden: PurchaseDialog"));
				Play.TapDesign(763, 317);	// bought: no dialog
				Assert.Equal(1, Play.Count(Play.Output, "dialog shown: PurchaseDialog"));

				Play.TapDesign(1181, 93);	// back
				string look = Play.Look();
				Assert.Contains("button_stage2.png", look);
				Assert.Contains("button_stage3_lock.png", look);
				// Memory says locked, the save says bought: unlocked.
				Assert.Contains("button_stage2.png", Restart(false));
			} finally {
				// The ticket is static state and the save a shared file; both would reach later
				// tests.
				InAppPurchaseDialog.SetTicketValid("stage2", false);
				System.IO.File.Delete(Play.SaveFile);
			}
		}
	}
}
