using System.Linq;
using Xunit;

namespace Torrifen.Tests
{
	public class StageTests
	{
		[Fact]
		public void Explore()
		{
			Play.Start();
			Play.Tap(170, 260);
			Play.Frames(200);
			System.IO.File.WriteAllText("/tmp/stg/look1.txt", Play.Look());
			Play.Drag(877, 90, 480, 175);
			Play.Frames(60);
			System.IO.File.WriteAllText("/tmp/stg/look2.txt", Play.Look());
			Play.Drag(877, 90, 30, 175);
			Play.Frames(100);
			System.IO.File.WriteAllText("/tmp/stg/look3.txt", Play.Look());
			System.IO.File.WriteAllText("/tmp/stg/out.txt", Play.Output);
		}
	}
}
