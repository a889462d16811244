using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace MonitorAware.Models;

/// <summary>
/// Reads the effective DPI of the monitor that holds a rectangle or a visual. X and Y are the
/// horizontal and vertical DPI; 96 is 100% scaling.
/// </summary>
public static class DpiChecker
{
    private const uint MONITOR_DEFAULTTONEAREST = 2;
    private const int MDT_EFFECTIVE_DPI = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct RECT
    {
        public int Left, Top, Right, Bottom;
    }

    [DllImport("user32.dll")]
    private static extern IntPtr MonitorFromRect(ref RECT rect, uint flags);

    [DllImport("user32.dll")]
    private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint flags);

    [DllImport("shcore.dll")]
    private static extern int GetDpiForMonitor(IntPtr monitor, int dpiType, out uint dpiX, out uint dpiY);

    /// <summary>
    /// The DPI of the monitor with the largest share of the rectangle (in pixels), or the nearest one.
    /// </summary>
    public static Point GetDpiFromRect(Rect rectPixels)
    {
        var rect = new RECT
        {
            Left = (int)rectPixels.Left,
            Top = (int)rectPixels.Top,
            Right = (int)rectPixels.Right,
            Bottom = (int)rectPixels.Bottom
        };
        return GetDpiFromMonitor(MonitorFromRect(ref rect, MONITOR_DEFAULTTONEAREST));
    }

    /// <summary>
    /// The DPI of the monitor that holds the window the visual is shown in.
    /// </summary>
    public static Point GetDpiFromVisual(Visual visual)
    {
        var source = PresentationSource.FromVisual(visual) as HwndSource;
        return GetDpiFromMonitor(MonitorFromWindow(source?.Handle ?? IntPtr.Zero, MONITOR_DEFAULTTONEAREST));
    }

    private static Point GetDpiFromMonitor(IntPtr monitor)
    {
        GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out uint dpiX, out uint dpiY);
        return new Point(dpiX, dpiY);
    }
}
