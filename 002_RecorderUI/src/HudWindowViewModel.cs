/*
 * Holds the bindable state of the HUD window: the recording area, separate data contexts for the
 * full and mini HUD, enablement, an optional custom position, the title, taskbar visibility and
 * whether the mini HUD is showing. Each property is backed by a field and set through the base
 * class's SetProperty.
 */
using System.Windows;
using WPFCommonControls.ViewModels;
using WPFCommonViewModel.ViewModel;

namespace RecorderUI;

internal class HudWindowViewModel : ViewModelBase
{
    private RectangleViewModel _recordingAreaPoints;

    private object _hudDataContext;
    private object _miniHudDataContext;

    /// <summary>
    /// IsEnabled starts true; every other property starts at its default.
    /// </summary>
    private bool _isEnabled = true;

    private bool _isMiniHudAvailable;

    /// <summary>
    /// Null means no custom position has been set.
    /// </summary>
    private Point? _customPosition;

    private string _title;
    private bool _showInTaskbar;

    /// <summary>
    /// Read by HudWindowWrapper as IsMiniHudActive, which also picks the corner size of the
    /// window's rounded mask.
    /// </summary>
    private bool _showingMiniHud;

    public RectangleViewModel RecordingAreaPoints { get => _recordingAreaPoints; set => SetProperty(ref _recordingAreaPoints, value); }

    public object HudDataContext { get => _hudDataContext; set => SetProperty(ref _hudDataContext, value); }

    public object MiniHudDataContext { get => _miniHudDataContext; set => SetProperty(ref _miniHudDataContext, value); }

    public bool IsMiniHudAvailable
    {
        get => _isMiniHudAvailable;
        set => SetProperty(ref _isMiniHudAvailable, value);
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    public Point? CustomPosition
    {
        get => _customPosition;
        set => SetProperty(ref _customPosition, value);
    }

    public string Title { get => _title; set => SetProperty(ref _title, value); }

    public bool ShowInTaskbar { get => _showInTaskbar; set => SetProperty(ref _showInTaskbar, value); }

    public bool ShowingMiniHud { get => _showingMiniHud; set => SetProperty(ref _showingMiniHud, value);
    }
}
