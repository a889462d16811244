using RecorderUI.Utilities;

namespace RecorderUI.Hud;

/// <summary>
/// What the HUD window and the app place HUDs with.
/// </summary>
public interface IHudPositioningContext
{
    ControlPositioner ControlPositioner { get; }

    IScreenProvider ScreenProvider { get; }
}
