using System;
using System.Windows;
using System.Windows.Input;

namespace RecorderUI;

/// <summary>
/// The camera picture-in-picture window, as the app drives it.
/// </summary>
public interface ICameraPreviewWindow
{
    event EventHandler? PlacementChanged;
    event EventHandler? ResizeCompleted;
    event MouseButtonEventHandler MouseUp;
    event MouseButtonEventHandler MouseDown;

    IntPtr Handle { get; }
    PipPlacement Placement { get; }
    bool IsResizing { get; }
    double PipScale { get; set; }
    Size AspectRatio { get; set; }
    FrameworkElement MoveDragElement { get; }
    double Left { get; }
    double Top { get; }
    double ActualWidth { get; }
    double ActualHeight { get; }

    void Update(Rect selection, PipPlacement placement);
    void InitializeHandle(Size size);
    Window GetWindow();
    void Show();
    void Hide();
    void DragMove();
    void Close();
}
