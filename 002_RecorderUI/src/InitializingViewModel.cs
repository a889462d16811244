/*
 * Holds the bindable state of an initializing view: the recording area, a desktop bitmap, a
 * gray-background flag and a text, each set through the base class's SetProperty.
 */
using System.Windows.Media.Imaging;
using WPFCommonControls.ViewModels;
using WPFCommonViewModel.ViewModel;

namespace RecorderUI;

public class InitializingViewModel : ViewModelBase
{
    private RectangleViewModel? _recordingAreaPoints;
    /// <summary>
    /// Starts true; the other properties start null.
    /// </summary>
    private bool _showGrayBackground = true;
    private BitmapSource? _desktopBitmapSource;
    private string _text;

    public RectangleViewModel RecordingAreaPoints { get => _recordingAreaPoints; set => SetProperty(ref _recordingAreaPoints, value); }

    public BitmapSource? DesktopBitmapSource { get => _desktopBitmapSource; set => SetProperty(ref _desktopBitmapSource, value); }

    public bool ShowGrayBackground { get => _showGrayBackground; set => SetProperty(ref _showGrayBackground, value); } 
    
    public string Text { get => _text; set => SetProperty(ref _text, value); }
}
