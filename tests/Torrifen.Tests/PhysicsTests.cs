using System.Linq;
using Xunit;

namespace Torrifen.Tests
{
	public class PhysicsTests
	{
		// Stage01 (landing and falling past the stand are StageTests'): the first item (item 2) dropped over
		// the floor's edge meets only the floor's other group and falls out of view; the next rests on the stand.
		[Fact]
		public void ItemsFallPastTheFloorAndRestOnTheStand()
		{
			Play.Start();
			Play.Tap(170, 260);
			Play.Frames(200);
			string stand = Play.Items().Single();

			// at x -515 physics px its box spans -557..-472: the floor reaches -480, the stand -465
			Play.Drag(877, 90, 480 - 515 * 0.75f, 150);
			Assert.Equal(2, Play.Items().Length);
			Play.Frames(120);
			Assert.Equal(new[] { stand }, Play.Items());

			// Screen x 480 is physics x 0, straight above the stand.
			Play.Drag(877, 90, 480, 150);
			Play.Frames(60);
			string landed = Play.Items()[1];
			Play.Frames(30);
			Assert.Equal(new[] { stand, landed }, Play.Items());
			// Look y grows downward: the landed item's bottom is within 10 of the stand's top.
			Assert.InRange(Play.Field(landed, "y") + Play.Field(landed, "h") - Play.Field(stand, "y"), -10, 10);
		}
	}
}
