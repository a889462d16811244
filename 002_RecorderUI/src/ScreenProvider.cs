/*
 * Exposes each screen's bounds and working area as a ScreenInfo, built from ScreenHelper's pairs,
 * with Item1 as bounds and Item2 as working area; each read of AllScreens builds a new list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ObsaDex.WinForms;

namespace RecorderUI;

public class ScreenInfo
{
    public Rect Bounds { get; set; }
    public Rect WorkingArea { get; set; }
}

internal class ScreenProvider : IScreenProvider
{
    public List<ScreenInfo> AllScreens => ScreenHelper.GetScreenAreas().Select(area => new ScreenInfo { Bounds = area.Item1, WorkingArea = area.Item2 }).ToList();
}
