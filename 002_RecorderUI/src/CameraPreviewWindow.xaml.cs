/*
 * Hosts a native camera preview inside a borderless, topmost, transparent window and leaves its
 * size and position to an attached PipPositioningBehavior. The behavior's Placement changes are
 * relayed as PropertyChanged and PlacementChanged, and its ResizeCompleted is raised again with
 * this window as sender. InitializeHandle must run before Handle returns anything but zero. Close
 * requests are cancelled until this class's own Close is called, so the window survives user or
 * system close attempts. Dispose releases the hosted preview.
 */
using Microsoft.Xaml.Behaviors;
using RecorderUI.Behaviors;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using MouseButtonEventHandler = System.Windows.Input.MouseButtonEventHandler;

namespace RecorderUI;

public partial class CameraPreviewWindow : Window, ICameraPreviewWindow, INotifyPropertyChanged, IDisposable
{
    public event EventHandler? PlacementChanged;
    public event EventHandler? ResizeCompleted;

    public event PropertyChangedEventHandler? PropertyChanged;
    private StreamPreviewHwndHost? _host;

    /// <summary>
    /// Read by OnClosing to cancel every close request; only Close sets it false.
    /// </summary>
    private bool _keepOpen = true;
    private PipPositioningBehavior _positioner = new();

    /// <summary>
    /// Stays zero until InitializeHandle has created the host, and again after Dispose.
    /// </summary>
    public IntPtr Handle => _host?.PreviewHwnd ?? IntPtr.Zero;

    public PipPlacement Placement => _positioner.Placement;

    public bool IsResizing => _positioner.Resizing;

    public double PipScale { get => _positioner.PipScale; set => _positioner.PipScale = value; }

    public Size AspectRatio { get => _positioner.AspectRatio; set => _positioner.AspectRatio = value; }

    public FrameworkElement MoveDragElement { get => MoveDragZone; }

    public CameraPreviewWindow()
    {
        InitializeComponent();
        WindowStyle = WindowStyle.None;
        Topmost = true;
        ResizeMode = ResizeMode.NoResize;

        ShowInTaskbar = false;
        Background = Brushes.Transparent;

        // Attaching the positioner as a behavior lets it act on this window; Placement,
        // IsResizing, PipScale and AspectRatio read and write it directly.
        Interaction.GetBehaviors(this).Add(_positioner);

        _positioner.ResizeCompleted += (s, a) =>
        {
            ResizeCompleted?.Invoke(this, EventArgs.Empty);
        };

        // Watching the dependency property catches every Placement change, whether set through
        // Update or by the behavior itself.
        DependencyPropertyDescriptor
            .FromProperty(PipPositioningBehavior.PlacementProperty, typeof(PipPositioningBehavior))
            .AddValueChanged(_positioner, (s, a) =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Placement)));
                PlacementChanged?.Invoke(this, EventArgs.Empty);
            });

        Closing += OnClosing;
    }

    /// <summary>
    /// Selection and Placement are both assigned before ApplyPlacement, so it positions against the
    /// new area and corner together; assigning Placement can also raise PlacementChanged.
    /// </summary>
    public void Update(Rect selection, PipPlacement placement)
    {
        _positioner.Selection = selection;
        _positioner.Placement = placement;
        _positioner.ApplyPlacement();
    }

    public void InitializeHandle(Size size)
    {
        Width = size.Width;
        Height = size.Height;

        _host = new StreamPreviewHwndHost(0, 0);
        _host.SetParentHandle(new WindowInteropHelper(this).Handle);
        ContentControl.Content = _host;

        // This is required so that the preview hwnd isn't forced 'on top' of the window 
        // before we move it into the window on its own thread. If we hide before the 
        // move, it will flash in the top left corner of the screen once.
        if (!IsVisible)
        {
            Show();
            Hide();
        }
    }

    public Window GetWindow()
    {
        return this;
    }

    /// <summary>
    /// Hides Window.Close, so a caller holding this as a plain Window calls the base Close, which
    /// OnClosing still cancels.
    /// </summary>
    public new void Close()
    {
        _keepOpen = false;
        base.Close();
    }

    private void OnClosing(object? sender, CancelEventArgs e)
    {
        e.Cancel = _keepOpen;
    }

    /// <summary>
    /// Only the managed host is released; with disposing false nothing is done.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && _host != null)
        {
            _host.Dispose();
            _host = null;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    // Explicit interface implementations for ICameraPreviewWindow
    double ICameraPreviewWindow.Left => Left;
    double ICameraPreviewWindow.Top => Top;
    double ICameraPreviewWindow.ActualWidth => ActualWidth;
    double ICameraPreviewWindow.ActualHeight => ActualHeight;

    /// <summary>
    /// The interface's mouse events are wired straight to the window's own MouseUp and MouseDown,
    /// so handlers attach to this window.
    /// </summary>
    event MouseButtonEventHandler ICameraPreviewWindow.MouseUp
    {
        add => MouseUp += value;
        remove => MouseUp -= value;
    }

    event MouseButtonEventHandler ICameraPreviewWindow.MouseDown
    {
        add => MouseDown += value;
        remove => MouseDown -= value;
    }

    void ICameraPreviewWindow.Hide() => Hide();
    void ICameraPreviewWindow.DragMove() => DragMove();
    void ICameraPreviewWindow.Show() => Show();
}
