// Stand-in for the PSM SDK: namespaces the game imports but takes nothing from.
namespace Sce.PlayStation.HighLevel.GameEngine2D
{
	internal class Placeholder
	{
	}
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
	internal class Placeholder
	{
	}
}

namespace Sce.PlayStation.Rudimentary
{
	internal class Placeholder
	{
	}
}
