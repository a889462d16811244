using ObsaDex.Win32;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace RecorderUI.Hud;

/// <summary>
/// Interaction logic for HudWindow.xaml. Shows the HUD or the mini HUD of its HudWindowViewModel and
/// places itself beside the recording area, or at the custom position while that is on a screen.
/// </summary>
public partial class HudWindow : Window
{
    /// <summary>
    /// Space between the recording area and the HUD, in pixels.
    /// </summary>
    private const double HudPadding = 8;

    private readonly IHudPositioningContext _positioningContext;

    public HudWindow(IHudPositioningContext positioningContext)
    {
        _positioningContext = positioningContext;
        InitializeComponent();

        DataContextChanged += OnDataContextChanged;
        SizeChanged += (s, a) => PlaceWindow();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is HudWindowViewModel oldViewModel)
        {
            oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        if (e.NewValue is HudWindowViewModel newViewModel)
        {
            newViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        PlaceWindow();
    }

    private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(HudWindowViewModel.RecordingAreaPoints) || e.PropertyName == nameof(HudWindowViewModel.CustomPosition))
        {
            PlaceWindow();
        }
    }

    private void PlaceWindow()
    {
        if (DataContext is not HudWindowViewModel viewModel)
        {
            return;
        }

        Point positionPixels;
        if (viewModel.CustomPosition is Point custom
            && _positioningContext.ScreenProvider.AllScreens.Any(screen => screen.WorkingArea.Contains(custom)))
        {
            positionPixels = custom;
        }
        else if (viewModel.RecordingAreaPoints != null)
        {
            var selectionPixels = viewModel.RecordingAreaPoints.Rect;
            ScaleUI.ConvertPointsToPixels(ref selectionPixels);

            // The HUD is shown while recording, so with no room beside the area it minimizes
            // rather than cover it.
            var position = _positioningContext.ControlPositioner.GetIdealPosition(selectionPixels,
                new Size(ActualWidth, ActualHeight), new Size(), HudPadding, startedRecording: true);
            if (position.ShouldMinimize)
            {
                WindowState = WindowState.Minimized;
                return;
            }

            positionPixels = position.PrimaryHudPos;
        }
        else
        {
            return;
        }

        Left = ScaleUI.ConvertPixelToPointX(positionPixels.X);
        Top = ScaleUI.ConvertPixelToPointY(positionPixels.Y);
    }
}
