using System.Windows;

namespace RecorderUI.Utilities
{
	public interface IDPIChecker
	{
		/// <summary>
		/// The DPI (X horizontal, Y vertical) of the monitor that holds the rectangle, in pixels.
		/// </summary>
		Point GetDpiFromRect(Rect rectPixels);
	}
}
