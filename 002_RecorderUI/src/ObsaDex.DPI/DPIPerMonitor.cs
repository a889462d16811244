using System;
using System.Runtime.InteropServices;

namespace ObsaDex.DPI;

/// <summary>
/// Per-monitor DPI of windows.
/// </summary>
public static class DPIPerMonitor
{
    /// <summary>
    /// The DPI of the monitor the window is on; 96 is 100% scaling.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern uint GetDpiForWindow(IntPtr hwnd);
}
