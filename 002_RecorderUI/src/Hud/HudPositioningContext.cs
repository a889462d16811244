using RecorderUI.Utilities;

namespace RecorderUI.Hud;

/// <summary>
/// Places HUDs on the monitors as they are now, at each monitor's own DPI.
/// </summary>
public class HudPositioningContext : IHudPositioningContext
{
    public ControlPositioner ControlPositioner { get; } = new ControlPositioner(new ScreenRectanglesRetriever(), new DPICheckerWrapper());

    public IScreenProvider ScreenProvider { get; } = new ScreenProvider();
}
