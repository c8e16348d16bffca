// Stand-in for the PSM SDK (Sce.PlayStation.Core.Imaging): an image knows its file and its size.
using System.IO;

namespace Sce.PlayStation.Core.Imaging
{
	public enum FontAlias
	{
		System
	}

	public enum FontStyle
	{
		Regular,
		Bold
	}

	public class Image
	{
		internal string Filename;
		internal int Width;
		internal int Height;

		public Image (string filename)
		{
			Filename = filename;
			ReadPngSize (filename, out Width, out Height);
		}

		// Width and height from the PNG header (IHDR); FileNotFoundException for a missing file.
		internal static void ReadPngSize (string filename, out int width, out int height)
		{
			if (!File.Exists (filename))
				throw new FileNotFoundException ("no such file: " + filename, filename);
			byte[] h = new byte[24];
			using (FileStream fs = File.OpenRead (filename))
				fs.ReadExactly (h, 0, 24);
			width = h [16] << 24 | h [17] << 16 | h [18] << 8 | h [19];
			height = h [20] << 24 | h [21] << 16 | h [22] << 8 | h [23];
		}
	}
}
