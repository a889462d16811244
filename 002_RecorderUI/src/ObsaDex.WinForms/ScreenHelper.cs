using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using RecorderUI.Utilities;

namespace ObsaDex.WinForms;

/// <summary>
/// The monitors' rectangles in pixels, read anew on every call.
/// </summary>
public static class ScreenHelper
{
    /// <summary>
    /// One pair per monitor: its bounds, then its working area.
    /// </summary>
    public static IEnumerable<Tuple<Rect, Rect>> GetScreenAreas()
    {
        return Screen.AllScreens.Select(screen => Tuple.Create(screen.Bounds.ToRect(), screen.WorkingArea.ToRect())).ToList();
    }

    public static Rect GetPrimaryScreenWorkArea()
    {
        return Screen.PrimaryScreen.WorkingArea.ToRect();
    }

    public static IEnumerable<Rect> GetScreenBounds()
    {
        return GetScreenAreas().Select(area => area.Item1);
    }

    public static IEnumerable<Rect> GetScreenWorkingAreas()
    {
        return GetScreenAreas().Select(area => area.Item2);
    }
}
