using System.Linq;
using Xunit;

namespace Torrifen.Tests
{
	public class PhysicsTests
	{
		static string[] Items()
		{
			return Play.Look().Split('\n').Where(l => l.StartsWith("PhysicsDropItem")).ToArray();
		}

		static float Field(string line, string name)
		{
			string v = line.Split(' ').First(f => f.StartsWith(name + "=")).Substring(name.Length + 1);
			return float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		// Stage01 (landing and falling past the stand are StageTests'): the first item (item 2) dropped over
		// the floor's edge meets only the floor's other group and falls out of view; the next rests on the stand.
		[Fact]
		public void ItemsFallPastTheFloorAndRestOnTheStand()
		{
			Play.Start();
			Play.Tap(170, 260);
			Play.Frames(200);
			string stand = Items().Single();

			// at x -515 physics px its box spans -557..-472: the floor reaches -480, the stand -465
			Play.Drag(877, 90, 480 - 515 * 0.75f, 150);
			Assert.Equal(2, Items().Length);
			Play.Frames(120);
			Assert.Equal(new[] { stand }, Items());

			Play.Drag(877, 90, 480, 150);
			Play.Frames(60);
			string landed = Items()[1];
			Play.Frames(30);
			Assert.Equal(new[] { stand, landed }, Items());
			Assert.InRange(Field(landed, "y") + Field(landed, "h") - Field(stand, "y"), -10, 10);
		}
	}
}
