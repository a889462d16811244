namespace RecorderUI;

/// <summary>
/// Where the camera preview sits inside the recording area.
/// </summary>
public enum PipPlacement
{
    Hidden,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
