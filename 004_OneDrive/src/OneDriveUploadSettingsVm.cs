/*
 * View model for the upload settings dialog, used both as the pre-upload prompt with a file-name
 * field and as the options dialog without one. It starts from the saved upload folder or the root
 * and shows a loading label while a non-root folder's name is looked up asynchronously. The user
 * can pick another folder through a file-system dialog. Only OK writes the chosen folder id and
 * the prompt flag to the preferences file before closing.
 */
using System.Linq;
using System.Windows.Controls;
using CommonManagedRes;
using FileSystemUI;
using FileSystemUI.ViewModels;
using OneDrive.FileManagement;
using PluginCommon.UI;
using WPFCommonViewModel.Command;

namespace OneDrive
{
    internal sealed class OneDriveUploadSettingsVm : UploadSettingsVm
    {
        private string _selectedFolderId;
        private readonly OneDriveFileProvider _fileProvider;

        /// <summary>
        /// The confirm button reads Upload when the dialog precedes an upload and OK when it edits
        /// options.
        /// </summary>
        public OneDriveUploadSettingsVm(bool promptForFileName, string fileName, OneDriveFileProvider fileProvider) : base(promptForFileName ? PluginResources.ButtonTextUpload : PluginResources.ButtonTextOk)
        {
            // The ?? operator only replaces null; SetDefaults stores empty strings, so with
            // defaults both ids are empty, and the root check below treats the selection as the
            // root.
            _selectedFolderId = PreferencesManager.Prefs.UploadFolderId ?? PreferencesManager.Prefs.RootFolderId;
            _fileProvider = fileProvider;
            FileName = fileName;

            WindowTitle = promptForFileName ? PluginResources.OneDrive_UploadingWindowTitle : PluginResources.OneDrive_UploadSettingDialogTitle;
            ShowFileNamePrompt = promptForFileName;
            PromptForSettings = PreferencesManager.Prefs.PromptForSettings;
            FolderName = PluginResources.LoadingFolders;
            InvalidCharacters = new[]
            {
                '*', ':', '<', '>', '?', '\\', '/', '|'
            };

            // The root needs no lookup, so its name is shown at once and loading is marked done
            // without a network call.
            if (_selectedFolderId == PreferencesManager.Prefs.RootFolderId)
            {
                FolderName = PluginResources.OneDrive_RootFolderName;
                DoneLoadingFolders = true;
            }
            else
            {
                GetSelectedFolderInfo();
            }
        }

        public bool ShowDialog(nint parentHwnd)
        {
            return PluginDialog.ShowPluginDialog(new UploadSettingsDialogContent(this), parentHwnd) == PluginDialogResult.OK;
        }

        /// <summary>
        /// Started from the constructor without being awaited, so the loading label stays until the
        /// lookup ends; a null or non-folder result resets the selection to the root.
        /// </summary>
        private async void GetSelectedFolderInfo()
        {
            var folderInfo = await _fileProvider.GetFileInfoAsync(_selectedFolderId);
            if (folderInfo != null && folderInfo.IsFolderType)
            {
                FolderName = folderInfo.Name;
            }
            else
            {
                _selectedFolderId = PreferencesManager.Prefs.RootFolderId;
                FolderName = PluginResources.OneDrive_RootFolderName;
            }
            DoneLoadingFolders = true;
        }

        /// <summary>
        /// Preferences are written only here, so Cancel leaves both the upload folder and the
        /// prompt flag as they were.
        /// </summary>
        protected override RelayCommand OkCommand => new RelayCommand(() =>
        {
            PreferencesManager.Prefs.UploadFolderId = _selectedFolderId;
            PreferencesManager.Prefs.PromptForSettings = PromptForSettings;
            PreferencesManager.Write();
            RequestCloseDialog(PluginDialogResult.OK);
        });

        protected override RelayCommand CancelCommand => new RelayCommand(() =>
        {
            RequestCloseDialog(PluginDialogResult.Cancel);
        });

        /// <summary>
        /// Opens at the current folder in single-selection folder mode; only an Ok result updates
        /// the displayed name and the stored id, and always both together.
        /// </summary>
        public override RelayCommand SelectFolderCommand => new RelayCommand(() =>
        {
            var dialog = new FileSystemFileDialog(_fileProvider, PreferencesManager.Prefs.UserEmail, _selectedFolderId, false)
            {
                FileSelectionMode = SelectionMode.Single,
                FileDialogMode = FileSystemFileDialog.DialogMode.Folder
            };
            dialog.ShowDialog();
            if (dialog.Result == FileSystemFileDialog.FileDialogResult.Ok)
            {
                var folder = (FileSystemFolderViewModel)dialog.ViewModel.SelectedItems.First();
                FolderName = folder.Name;
                _selectedFolderId = folder.Id;
            }
        });
    }
}
