/*
 * Holds what a mini recording HUD binds to: commands to finish, pause and restart the recording
 * and to toggle the camera, plus the camera toggle tooltip and a webcam flag. No command is
 * created here; every value is assigned from outside and set through the base class's SetProperty.
 */
using System.Windows.Input;
using WPFCommonViewModel.ViewModel;

namespace RecorderUI;

public class MiniRecordingHudViewModel : ViewModelBase
{
    private ICommand _finishRecordingCommand;

    private ICommand _pauseRecordingCommand;
    private ICommand _restartRecordingCommand;

    private ICommand _toggleCameraCommand;
    private string _toggleCameraTooltip;

    /// <summary>
    /// Starts false until a caller assigns it.
    /// </summary>
    private bool _recordWebcam;

    public ICommand FinishRecordingCommand { get => _finishRecordingCommand; set => SetProperty(ref _finishRecordingCommand, value); }

    public ICommand PauseRecordingCommand { get => _pauseRecordingCommand; set => SetProperty(ref _pauseRecordingCommand, value); }

    public ICommand RestartRecordingCommand { get => _restartRecordingCommand; set => SetProperty(ref _restartRecordingCommand, value); }

    public ICommand ToggleCameraCommand { get => _toggleCameraCommand; set => SetProperty(ref _toggleCameraCommand, value); }

    public string ToggleCameraTooltip { get => _toggleCameraTooltip; set => SetProperty(ref _toggleCameraTooltip, value); }

    public bool RecordWebcam { get => _recordWebcam; set => SetProperty(ref _recordWebcam, value); }
}
