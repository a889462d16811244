using System.Windows;
using System.Windows.Interop;

namespace RecorderUI.Utilities
{
	/// <summary>
	/// Each property converts one unit, so it is a scale factor; at 144 DPI, PointsToPixelsX is 1.5
	/// and PixelsToPointsX is about 0.667. These are system values, not per monitor, unlike the
	/// per-rectangle DPI used in ControlPositioner.
	/// </summary>
	public static class DpiUtil
	{
		/// <summary>The recommended way to check for high DPI, because it works for all apps and on relaunch, etc
		/// This regularly gets the DPI Scaling of the current system pixel coordinates.
		/// </summary>
		public static double PointsToPixelsX => ObsaDex.Win32.ScaleUI.ConvertPointToPixelX(1.0);

		/// <summary>The recommended way to check for high DPI, because it works for all apps and on relaunch, etc
		/// This regularly gets the DPI Scaling of the current system pixel coordinates.
		/// </summary>
		public static double PointsToPixelsY => ObsaDex.Win32.ScaleUI.ConvertPointToPixelY(1.0);

		/// <summary>The recommended way to check for high DPI, because it works for all apps and on relaunch, etc
		/// This regularly gets the DPI Scaling of the current system pixel coordinates.
		/// </summary>
		public static double PixelsToPointsX => ObsaDex.Win32.ScaleUI.ConvertPixelToPointX(1.0);

		/// <summary>The recommended way to check for high DPI, because it works for all apps and on relaunch, etc
		/// This regularly gets the DPI Scaling of the current system pixel coordinates.
		/// </summary>
		public static double PixelsToPointsY => ObsaDex.Win32.ScaleUI.ConvertPixelToPointY(1.0);
	}
}
