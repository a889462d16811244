using System.Windows.Input;
using WPFCommonControls.ViewModels;
using WPFCommonViewModel.ViewModel;

namespace RecorderUI;

/// <summary>
/// Binding source of RecordingControls: the recording commands and the dialog shown in its popup.
/// </summary>
public class RecordingViewModel : ViewModelBase
{
    private RectangleViewModel _recordingAreaPoints;
    private ICommand _finishRecordingCommand;
    private ICommand _pauseRecordingCommand;
    private ICommand _restartRecordingCommand;
    private object _dialog;
    private bool _isDialogOpen;

    /// <summary>
    /// The recorded area in points; the dialog popup is scaled to its monitor.
    /// </summary>
    public RectangleViewModel RecordingAreaPoints { get => _recordingAreaPoints; set => SetProperty(ref _recordingAreaPoints, value); }

    public ICommand FinishRecordingCommand { get => _finishRecordingCommand; set => SetProperty(ref _finishRecordingCommand, value); }

    public ICommand PauseRecordingCommand { get => _pauseRecordingCommand; set => SetProperty(ref _pauseRecordingCommand, value); }

    public ICommand RestartRecordingCommand { get => _restartRecordingCommand; set => SetProperty(ref _restartRecordingCommand, value); }

    public object Dialog { get => _dialog; set => SetProperty(ref _dialog, value); }

    public bool IsDialogOpen { get => _isDialogOpen; set => SetProperty(ref _isDialogOpen, value); }
}
