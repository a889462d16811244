using RecorderUI.Hud;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using WPFCommonControls.ViewModels;

namespace RecorderUI;

/// <summary>
/// The HUD beside the recording area, as the app drives it.
/// </summary>
public interface IHudWindow
{
    event CancelEventHandler Closing;
    event EventHandler Minimized;
    event EventHandler Unminimized;
    event EventHandler Activated;

    bool EnableMasking { get; set; }
    Window Owner { get; set; }
    ImageSource Icon { get; set; }
    IHudPositioningContext Positioner { get; }
    ResourceDictionary CustomResources { get; set; }
    object DataContext { get; set; }
    object MiniHudDataContext { get; set; }
    bool IsMiniHudAvailable { get; set; }
    bool IsMiniHudActive { get; }
    bool IsEnabled { get; set; }
    Point? CustomPosition { get; set; }
    string WindowTitle { get; set; }
    bool IsMinimized { get; set; }

    Window GetWindow();
    void SetSelectionViewModel(RectangleViewModel selectionRectViewModel);
    void Show(RectangleViewModel selectionRectViewModel, Window owner = null);
    void Hide();
    void Close();
}
