/*
 * Downloads drive files the user picks into the host's import directory. ImportAsync signs in,
 * shows FileSystemFileDialog at the saved root folder in multi-select file mode, then downloads
 * each picked item through _fileProvider. During the downloads a progress window is shown, and its
 * Cancel button cancels a token passed to every download. The caller gets back the paths of the
 * files that finished downloading. Dispose releases the authentication manager that the file
 * provider was built on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Interop;
using CommonManagedRes;
using FileSystemUI;
using OneDrive.Authentication;
using OneDrive.FileManagement;
using PluginCommon.DataTypes;
using PluginCommon.UI;
using ObsaDex.ExtensibilityFramework;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Import;

namespace OneDrive.Import
{
    /// <summary>
    /// Import module that downloads files the user picks on the drive into the host's import
    /// folder. It shares the preferences and token cache that OneDriveOutput sets up.
    /// </summary>
    public sealed class OneDriveImport : ObsaDexImport, IDisposable
    {
        private readonly AuthenticationManager _authManager;
        private readonly OneDriveFileProvider _fileProvider;

        #region Constructor

        public OneDriveImport(ObsaDexPlugin plugin, IAppContextProvider appContextProvider, string moduleId) : base(plugin, appContextProvider, moduleId)
        {
            _authManager = new AuthenticationManager(PluginContext);
            // The provider is built on the same authentication manager, so it works with the
            // sign-in made in ImportAsync. It gets false as its second argument, where
            // UploadVerifier passes true.
            _fileProvider = new OneDriveFileProvider(_authManager, false, PluginContext);
        }

        #endregion

        #region IDisposable Interface

        public void Dispose()
        {
            _authManager?.Dispose();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Signs in, lets the user pick files, and downloads them one by one while the progress
        /// window shows how far it is. Cancel stops the download under way; the files downloaded
        /// until then are handed on.
        /// </summary>
        public override async Task<IEnumerable<string>> ImportAsync(string importDirectory)
        {
            var importedFiles = new List<string>();
            // The host window handle is read once and used as the owner of the dialog, the
            // progress window and the error box.
            var parentHwnd = PluginContext.GetParentWindowHwnd();
            // A failed sign-in returns the empty list, so the caller gets no files and no error.
            if (!await _authManager.SignInAsync())
            {
                return importedFiles;
            }

            var dialog = new FileSystemFileDialog(_fileProvider, PreferencesManager.Prefs.UserEmail, PreferencesManager.Prefs.RootFolderId, true)
            {
                FileSelectionMode = SelectionMode.Extended,
                FileDialogMode = FileSystemFileDialog.DialogMode.File
            };
            // The host window is a native handle, not a WPF Window, so ownership is set through
            // WindowInteropHelper. ShowDialog then blocks until the dialog closes.
            new WindowInteropHelper(dialog).Owner = parentHwnd;
            dialog.ShowDialog();
            // Result stays Cancel unless OK was pressed with at least one file selected.
            if (dialog.Result != FileSystemFileDialog.FileDialogResult.Ok)
            {
                return importedFiles;
            }

            var files = dialog.ViewModel.SelectedItems.ToList();
            // The progress window is sized to the number of picked files.
            var progressBar = new Windows.ProgressBar(files.Count) { Title = PluginResources.OneDrive_ImportWindowTitle };
            new WindowInteropHelper(progressBar).Owner = parentHwnd;
            using (var cancelSource = new CancellationTokenSource())
            {
                progressBar.Cancel += (sender, e) => cancelSource.Cancel();
                progressBar.Show();
                for (var i = 0; i < files.Count; i++)
                {
                    // The count label is 1-based, so the third of five files shows 3.
                    progressBar.UpdateCountLabel(i + 1);
                    progressBar.MainLabel.Text = files[i].Name;
                    // Progress goes back to 0 for each file, because the download reports a
                    // percentage of the current file only.
                    progressBar.ReportProgress(0);
                    var filePath = Path.Combine(importDirectory, files[i].Name);
                    if (!await _fileProvider.DownloadFileAsync(files[i].Id, filePath, progressBar.ReportProgress, cancelSource.Token))
                    {
                        // A cancel by the user shows no error. In both cases the loop stops, and
                        // the paths gathered so far are returned.
                        if (!cancelSource.IsCancellationRequested)
                        {
                            PluginMessageBoxWrapper.ShowModal(parentHwnd,
                                PluginResources.OneDrive_ErrorDialogTitle,
                                null,
                                string.Format(PluginResources.OneDrive_ErrorDownload, files[i].Name),
                                MessageBoxImageType.Error,
                                PluginResources.ButtonTextOk);
                        }
                        break;
                    }
                    importedFiles.Add(filePath);
                }
                progressBar.Close();
            }
            return importedFiles;
        }

        #endregion
    }
}
