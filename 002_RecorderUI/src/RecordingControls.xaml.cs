using MonitorAware.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ObsaDex.Win32;
using static MonitorAware.Models.DpiChecker;

namespace RecorderUI;

/// <summary>
/// Interaction logic for RecordingControls.xaml
/// </summary>
public partial class RecordingControls : UserControl
{
    /// <summary>
    /// Never reset, so the DPI correction happens only once per control instance.
    /// </summary>
    private bool _popupInitiallyPlaced = false;
    public RecordingControls()
    {
        InitializeComponent();
        DialogPopup.CustomPopupPlacementCallback += PlaceDialogPopup;
    }

    private CustomPopupPlacement[]? PlaceDialogPopup(Size popupSize, Size targetSize, Point offset)
    {
        // Calculate how much we need to scale up the popup to match the recording control rect size.
        // Ignore subsequent moves.
        // Cannot put this in the root layout as when it's scaled up, it raises the screen bounds by the scale amount, causing more resizes until it fills the screen.
        if (!_popupInitiallyPlaced)
        {
            // DataContext must already be a RecordingViewModel with RecordingAreaPoints set, or
            // this cast throws.
            var recordingArea = ((RecordingViewModel)DataContext).RecordingAreaPoints.Rect;
            // The points are logical pixels but the popup size is raw pixels
            ScaleUI.ConvertPointsToPixels(ref recordingArea);

            // The control screen is the one the camera is recording. We need to compare against the popup display screen.
            var controlScreenDpi = GetDpiFromRect(recordingArea);
            double controlScreenScale = controlScreenDpi.X / 96.0;

            // The popup might be positioned on a different monitor.
            var popupScreenDpi = GetDpiFromVisual(DialogPopup);
            var popupScreenScale = popupScreenDpi.X / 96.0;

            // Scale the popup to match the control screen
            var ratio = controlScreenScale / popupScreenScale;

            popupSize = new Size(popupSize.Width * ratio, popupSize.Height * ratio);

            _popupInitiallyPlaced = true;
        }

        // Example: a 400x300 target and a 200x100 popup give an offset of (100,100); a larger popup
        // gets a negative offset.
        var desiredOffset = new Point
        {
            // Center the popup over the target
            X = (targetSize.Width - popupSize.Width) / 2.0,
            Y = (targetSize.Height - popupSize.Height) / 2.0
        };

        return new CustomPopupPlacement[]
        {
            new CustomPopupPlacement(desiredOffset, PopupPrimaryAxis.None)
        };
    }
}
