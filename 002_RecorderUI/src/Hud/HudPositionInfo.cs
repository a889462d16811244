using System.Windows;

namespace RecorderUI.Hud;

/// <summary>
/// Where ControlPositioner puts the primary and secondary HUDs, in pixels.
/// </summary>
public class HudPositionInfo
{
    public Point PrimaryHudPos { get; set; }

    public Point SecondaryHudPos { get; set; }

    public bool ShouldMinimize { get; set; }

    public HudPlacement HudPlacement { get; set; }
}
