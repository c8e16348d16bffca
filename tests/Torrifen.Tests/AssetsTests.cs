using Sce.PlayStation.HighLevel.UI;
using Xunit;

namespace Torrifen.Tests
{
	public class AssetsTests
	{
		// Every screen, dialog and stage opens its files: a missing one throws FileNotFoundException.
		[Fact]
		public void EveryScreenAndStageFindsItsFiles()
		{
			Play.Start();
			// Stage buttons are at 230 + 205 * (stage - 1), so 435 is stage 2.
			Go(230 + 205, 346, "StoreScene");			// locked stage 2; then each item's purchase dialog
			for (int i = 1; i < 5; i++) {
				// Item 1 is at (762, 317); items 2 to 4 are in a row at x 390, 641 and 892, y 497.
				Play.TapDesign(i == 1 ? 762 : 390 + 251 * (i - 2), i == 1 ? 317 : 497);
				// Each round adds one shown and one hidden dialog, so the i-th count is awaited.
				Play.Until("dialog shown: PurchaseDialog", i);
				Play.TapDesign(1183, 93);
				Play.Until("dialog hidden: PurchaseDialog", i);
			}
			Go(1181, 93, "SelectScene");
			Go(639, 467, "HelpScene");
			Go(1181, 93, "SelectScene");
			Go(839, 467, "OptionScene");
			Go(1181, 93, "SelectScene");
			Go(439, 467, "AboutScene");			// policy, back, contact
			Play.TapDesign(640, 269);
			Play.TapDesign(1183, 89);
			Play.TapDesign(640, 459);
			Play.TapDesign(1183, 89);
			Go(1183, 89, "SelectScene");

			for (int stage = 2; stage <= 5; stage++)
				OptionManager.SetPurchasedStage(stage, true);
			UISystem.SetScene(new SelectScene(false));	// its buttons unlocked
			for (int stage = 1; stage <= 5; stage++) {
				Go(230 + 205 * (stage - 1), 346, "GameScene");
				// Each stage adds one hidden GameReadyDialog, so the count equals the stage
				// number.
				Play.Until("dialog hidden: GameReadyDialog", stage);
				UISystem.SetScene(new SelectScene(false));	// (TimeUpTests ends a game)
			}
		}

		/// <summary>
		/// The count is taken before the tap, so only a new scene line ends the wait. The 20 frames
		/// let it settle.
		/// </summary>
		static void Go(float dx, float dy, string scene)
		{
			int n = Play.Count(Play.Output, "scene: " + scene);
			Play.TapDesign(dx, dy);
			Play.Until("scene: " + scene, n + 1);
			Play.Frames(20);
		}
	}
}
