using System.Runtime.InteropServices;
using System.Windows;

namespace ObsaDex.Win32;

/// <summary>
/// Converts between points (1/96 inch) and pixels at the system DPI.
/// </summary>
public static class ScaleUI
{
    [DllImport("user32.dll")]
    private static extern uint GetDpiForSystem();

    private static double PixelsPerPoint => GetDpiForSystem() / 96.0;

    /// <summary>
    /// Scales position and size of the rectangle from points to pixels.
    /// </summary>
    public static void ConvertPointsToPixels(ref Rect rect)
    {
        var scale = PixelsPerPoint;
        rect.Scale(scale, scale);
    }

    public static double ConvertPointToPixelX(double points) => points * PixelsPerPoint;

    public static double ConvertPointToPixelY(double points) => points * PixelsPerPoint;

    public static double ConvertPixelToPointX(double pixels) => pixels / PixelsPerPoint;

    public static double ConvertPixelToPointY(double pixels) => pixels / PixelsPerPoint;
}
