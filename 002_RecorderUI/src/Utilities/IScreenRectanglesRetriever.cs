using System.Collections.Generic;
using System.Windows;

namespace RecorderUI.Utilities
{
	/// <summary>
	/// The monitors' rectangles in pixels.
	/// </summary>
	public interface IScreenRectanglesRetriever
	{
		Rect GetPrimaryScreenRectangle();

		IEnumerable<Rect> GetScreensBounds();

		IEnumerable<Rect> GetScreensWorkingAreas();
	}
}
