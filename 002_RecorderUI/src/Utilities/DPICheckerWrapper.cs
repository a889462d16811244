using System.Windows;
using MonitorAware.Models;

namespace RecorderUI.Utilities
{
	/// <summary>
	/// Passes straight through to DpiChecker, so the monitor DPI can be substituted through IDPIChecker.
	/// </summary>
	internal class DPICheckerWrapper : IDPIChecker
	{
		public Point GetDpiFromRect(Rect rectPixels)
		{
			return DpiChecker.GetDpiFromRect(rectPixels);
		}
	}
}
