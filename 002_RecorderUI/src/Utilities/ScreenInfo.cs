/*
 * Holds a chosen screen's working area and its overlap with a region; both start all-NaN.
 */
using System.Windows;

namespace RecorderUI.Utilities
{
    internal class ScreenInfo
    {
        public Rect Bounds { get; set; } = new Rect(double.NaN, double.NaN, double.NaN, double.NaN);
        public Rect ScreenIntersection { get; set; } = new Rect(double.NaN, double.NaN, double.NaN, double.NaN);
    }
}
