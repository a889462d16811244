namespace RecorderUI.Hud;

/// <summary>
/// The side of the recording area the HUD was placed on; Inside when it sits within the area or on
/// another monitor.
/// </summary>
public enum HudPlacement
{
    Inside,
    Top,
    Bottom,
    Left,
    Right
}
