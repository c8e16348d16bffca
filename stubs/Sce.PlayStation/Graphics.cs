// Stand-in for the PSM SDK (Sce.PlayStation.Core.Graphics): a 960x544 screen that draws nothing.
namespace Sce.PlayStation.Core.Graphics
{
	public class FrameBuffer
	{
		public int Width { get { return 960; } }
		public int Height { get { return 544; } }
	}

	public class GraphicsContext
	{
		FrameBuffer screen = new FrameBuffer ();

		public FrameBuffer Screen { get { return screen; } }

		public void SwapBuffers ()
		{
		}
	}

	public class ShaderProgram
	{
	}
}
