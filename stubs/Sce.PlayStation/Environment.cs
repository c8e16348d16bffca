// Stand-in for the PSM SDK (Sce.PlayStation.Core.Environment).
using System.Globalization;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemParameters
	{
		// The process's culture name, e.g. "en-US" or "ja-JP".
		public static string Language {
			get { return CultureInfo.CurrentCulture.Name; }
		}
	}

	public enum CommonDialogState
	{
		Finished,
		Running
	}

	public enum CommonDialogResult
	{
		OK,
		Canceled,
		Error
	}
}
