/*
 * Implements IScreenRectanglesRetriever by passing each call straight to ScreenHelper, for the
 * primary work area and for screen bounds and working areas.
 */
using System.Collections.Generic;
using System.Windows;
using ObsaDex.WinForms;

namespace RecorderUI.Utilities
{
	internal class ScreenRectanglesRetriever : IScreenRectanglesRetriever
	{
		public Rect GetPrimaryScreenRectangle()
		{
			return ScreenHelper.GetPrimaryScreenWorkArea();
		}

		public IEnumerable<Rect> GetScreensBounds()
		{
			return ScreenHelper.GetScreenBounds();
		}

		public IEnumerable<Rect> GetScreensWorkingAreas()
		{
			return ScreenHelper.GetScreenWorkingAreas();
		}
	}
}
