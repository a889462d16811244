/*
 * Wraps a HudWindow that is created on the first Show and created again after it closes. One
 * HudWindowViewModel and one positioning context live as long as the wrapper and are handed to
 * each new window, so values set through the wrapper carry over. Closing, StateChanged and
 * Activated from the window are raised again with the wrapper as sender and unsubscribed once the
 * window closes. With EnableMasking on, a new window is clipped to an inset rounded rectangle,
 * clipped again on size or DPI changes, and excluded from screen capture.
 */
using RecorderUI.Hud;
using RecorderUI.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using WPFCommonControls.ViewModels;

namespace RecorderUI;

public class HudWindowWrapper : IHudWindow
{
    private readonly HudWindowViewModel _windowViewModel;
    private readonly IHudPositioningContext _positioningContext;

    /// <summary>
    /// Read only when Show creates a window, so a change takes effect on the next window.
    /// </summary>
    public bool EnableMasking { get; set; } = true;

    public HudWindowWrapper()
    {
        _windowViewModel = new HudWindowViewModel();

        _positioningContext = new HudPositioningContext();
    }

    public Window GetWindow()
    {
        // Null before the first Show and after the window has closed.
        return _hudWindow;
    }

    public Window Owner
    {
        // With no window the setter drops the value; it is not kept for later.
        get => _hudWindow?.Owner;
        set
        {
            if (_hudWindow != null)
            {
                _hudWindow.Owner = value;
            }
        }
    }

    public ImageSource Icon { get; set; }

    public IHudPositioningContext Positioner => _positioningContext;

    public void SetSelectionViewModel(RectangleViewModel selectionRectViewModel)
    {
        _windowViewModel.RecordingAreaPoints = selectionRectViewModel;
    }

    /// <summary>
    /// Null until Show and set back to null in OnHudWindowClosed.
    /// </summary>
    HudWindow _hudWindow;

    /// <summary>
    /// Assigning to the owner lets copy/paste of a click note annotation work
    /// Not assigning lets the mini hud stay on top of the library without putting the library on top of closing dialogs
    /// </summary>

    public void Show(RectangleViewModel selectionRectViewModel, Window owner = null)
    {
        // May set owner to null, in which case the existing owner is kept below.
        HandleClosedWindow(ref owner);
        if (_hudWindow == null)
        {
            _hudWindow = new HudWindow(_positioningContext)
            {
                DataContext = _windowViewModel,
                Icon = this.Icon
            };
            // Resources assigned through CustomResources before the window existed are applied
            // here.
            _hudWindow.CustomResourceHolder.Resources = _customResources;

            _hudWindow.Closed += OnHudWindowClosed;
            _hudWindow.Closing += HudWindowClosing;
            _hudWindow.StateChanged += WindowStateChanged;
            _hudWindow.Activated += WindowActivated;

            if (EnableMasking)
            {
                BeginMasking(_hudWindow);
            }
        }

        _windowViewModel.RecordingAreaPoints = selectionRectViewModel;
        // A null owner keeps the current owner rather than clearing it.
        _hudWindow.Owner = owner ?? _hudWindow.Owner;
        _hudWindow.Visibility = Visibility.Visible;

        _hudWindow.Show();
        _hudWindow.Activate();
    }

    public void Hide()
    {
        if (_hudWindow != null)
        {
            // Only collapses the window; it stays open and Show makes it visible again.
            _hudWindow.Visibility = Visibility.Collapsed;
        }
    }

    public void Close()
    {
        _hudWindow?.Close();
    }

    /// <summary>
    /// An owner that is not active and cannot be activated is dropped, so the HUD is not tied to a
    /// closed window.
    /// </summary>
    private void HandleClosedWindow(ref Window owner)
    {
        // This prevents closed windows from bouncing around the screen when this class is reused for a new owner.
        if (owner != null && !owner.IsActive && !owner.Activate())
        {
            owner = null;
        }
    }

    private ResourceDictionary _customResources;
    public ResourceDictionary CustomResources
    {
        get => _customResources;
        set
        {
            _customResources = value;
            // Applied at once if a window exists; otherwise it is stored for the next Show.
            if (_hudWindow?.CustomResourceHolder != null)
            {
                _hudWindow.CustomResourceHolder.Resources = value;
            }
        }
    }

    public object DataContext
    {
        get => _windowViewModel.HudDataContext;
        set => _windowViewModel.HudDataContext = value;
    }

    public object MiniHudDataContext
    {
        get => _windowViewModel.MiniHudDataContext;
        set => _windowViewModel.MiniHudDataContext = value;
    }

    public bool IsMiniHudAvailable
    {
        get => _windowViewModel.IsMiniHudAvailable;
        set => _windowViewModel.IsMiniHudAvailable = value;
    }

    public bool IsMiniHudActive => _windowViewModel.ShowingMiniHud;

    public bool IsEnabled
    {
        get => _windowViewModel.IsEnabled;
        set => _windowViewModel.IsEnabled = value;
    }

    public Point? CustomPosition
    {
        get => _windowViewModel.CustomPosition;
        set => _windowViewModel.CustomPosition = value;
    }

    public string WindowTitle
    {
        get => _windowViewModel.Title;
        set
        {
            _windowViewModel.Title = value;
            // A non-empty title also puts the window in the taskbar; null or empty removes it.
            _windowViewModel.ShowInTaskbar = !string.IsNullOrEmpty(value);
        }
    }

    public bool IsMinimized
    {
        // False when there is no window.
        get => _hudWindow?.WindowState == WindowState.Minimized;
        set
        {
            if (_hudWindow != null)
            {
                _hudWindow.WindowState = value ? WindowState.Minimized : WindowState.Normal;
            }
        }
    }

    private void OnHudWindowClosed(object sender, EventArgs e)
    {
        // Handlers are removed and the field cleared so the next Show builds a new window.
        _hudWindow.Closed -= OnHudWindowClosed;
        _hudWindow.Closing -= HudWindowClosing;
        _hudWindow.StateChanged -= WindowStateChanged;
        _hudWindow.Activated -= WindowActivated;

        _hudWindow = null;
    }

    public event System.ComponentModel.CancelEventHandler Closing;
    private void HudWindowClosing(object sender, System.ComponentModel.CancelEventArgs args)
    {
        // The same args are passed on, so a subscriber that sets Cancel stops the close.
        Closing?.Invoke(this, args);
    }

    public event EventHandler Minimized;
    public event EventHandler Unminimized;
    private void WindowStateChanged(object sender, EventArgs e)
    {
        // Maximized raises neither event.
        if (_hudWindow?.WindowState == WindowState.Normal)
        {
            Unminimized?.Invoke(this, EventArgs.Empty);
        }
        else if (_hudWindow?.WindowState == WindowState.Minimized)
        {
            Minimized?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler Activated;
    private void WindowActivated(object sender, EventArgs e)
    {
        Activated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Shared by every UpdateRegionMaskAsync call to space updates out.
    /// </summary>
    private DateTime _lastRegionUpdate = DateTime.MinValue;

    private bool BeginMasking(Window window)
    {
        // Set before Show, since WPF rejects changing AllowsTransparency once a window has been
        // shown; Show is also needed to get a handle.
        window.AllowsTransparency = false;
        window.Show();
        IntPtr windowHandle = new WindowInteropHelper(window).Handle;

        window.DpiChanged += async (s, a) =>
        {
            await UpdateRegionMaskAsync(window, windowHandle);
        };

        window.SizeChanged += async (s, a) =>
        {
            await UpdateRegionMaskAsync(window, windowHandle);
        };

        // Not awaited, so the first mask is applied without holding up Show.
        UpdateRegionMaskAsync(window, windowHandle);

        // WDA_EXCLUDEFROMCAPTURE keeps the window out of screen captures; Show ignores the
        // returned result.
        return NativeMethods.SetWindowDisplayAffinity(windowHandle, NativeMethods.WDA_EXCLUDEFROMCAPTURE);
    }

    private async Task UpdateRegionMaskAsync(Window window, IntPtr handle)
    {
        // A call within 500 ms of the last update waits 500 ms and then uses the window's size at
        // that moment; for example, calls at 0 ms and 200 ms apply at about 0 ms and 700 ms, and
        // neither cancels the other.
        if (DateTime.Now - _lastRegionUpdate < TimeSpan.FromMilliseconds(500))
        {
            await Task.Delay(500);
        }

        _lastRegionUpdate = DateTime.Now;

        double scale = 1;
        var source = PresentationSource.FromVisual(window);
        if (source != null)
        {
            // M11 is the horizontal device scale, for example 1 at 96 DPI and 1.5 at 144 DPI.
            scale = source.CompositionTarget?.TransformToDevice.M11 ?? 1;
        }

        // At scale 1.5 the offset is 22 and the corner is 30, or 18 for the mini HUD; a 400x300
        // window becomes 600x450 device pixels and the region runs from (22,22) to (578,428).
        int offset = (int)(15 * scale);
        int ellipse = (int)((IsMiniHudActive ? 12 : 20) * scale);

        double width = window.ActualWidth * scale;
        double height = window.ActualHeight * scale;
        IntPtr hRegion = NativeMethods.CreateRoundRectRgn(offset, offset, (int)width - offset, (int)height - offset, ellipse, ellipse);
        // After SetWindowRgn succeeds the system owns the region; when it fails (the window is gone)
        // the region is deleted here.
        if (NativeMethods.SetWindowRgn(handle, hRegion, forceRepaint: true) == 0)
        {
            NativeMethods.DeleteObject(hRegion);
        }
    }
}
