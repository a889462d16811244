using System;
using CommonManagedRes;
using WPFCommonViewModel.Command;
using WPFCommonViewModel.ViewModel;

namespace PluginCommon.UI
{
    /// <summary>
    /// View model of UploadSettingsDialogContent: the upload's file name and folder, and whether
    /// to ask for them before each upload. The derived class says what OK, Cancel and the folder
    /// button do.
    /// </summary>
    public abstract class UploadSettingsVm : ViewModelBase
    {
        private string _fileName;
        private string _folderName;
        private bool _promptForSettings;
        private bool _doneLoadingFolders;
        private string _fileNameError;

        protected UploadSettingsVm(string buttonText)
        {
            ButtonText = buttonText;
        }

        /// <summary>
        /// Raised with the result the dialog is to close with.
        /// </summary>
        public event Action<PluginDialogResult> CloseRequested;

        public string ButtonText { get; }

        public string WindowTitle { get; set; }

        public bool ShowFileNamePrompt { get; set; }

        public char[] InvalidCharacters { get; set; }

        public string FileName
        {
            get { return _fileName; }
            set { SetProperty(ref _fileName, value); }
        }

        public string FolderName
        {
            get { return _folderName; }
            set { SetProperty(ref _folderName, value); }
        }

        public bool PromptForSettings
        {
            get { return _promptForSettings; }
            set { SetProperty(ref _promptForSettings, value); }
        }

        /// <summary>
        /// The folder button and OK wait until the folder is known.
        /// </summary>
        public bool DoneLoadingFolders
        {
            get { return _doneLoadingFolders; }
            set { SetProperty(ref _doneLoadingFolders, value); }
        }

        /// <summary>
        /// Why the file name was refused, or null.
        /// </summary>
        public string FileNameError
        {
            get { return _fileNameError; }
            private set { SetProperty(ref _fileNameError, value); }
        }

        /// <summary>
        /// The OK button: runs OkCommand unless the file name asked for holds one of
        /// InvalidCharacters.
        /// </summary>
        public RelayCommand ConfirmCommand => new RelayCommand(() =>
        {
            FileNameError = ShowFileNamePrompt && (FileName ?? string.Empty).IndexOfAny(InvalidCharacters) >= 0
                ? string.Format(PluginResources.InvalidFileName, string.Join(" ", InvalidCharacters))
                : null;
            if (FileNameError == null)
            {
                OkCommand.Execute(null);
            }
        });

        /// <summary>
        /// The Cancel button.
        /// </summary>
        public RelayCommand DismissCommand => CancelCommand;

        public abstract RelayCommand SelectFolderCommand { get; }

        protected abstract RelayCommand OkCommand { get; }

        protected abstract RelayCommand CancelCommand { get; }

        protected void RequestCloseDialog(PluginDialogResult result)
        {
            CloseRequested?.Invoke(result);
        }
    }
}
