/*
 * Publishes one rendered file to OneDrive as an output module of the host application. The
 * constructor points preferences and the token cache at the module's settings directory, then
 * builds the authentication manager and file provider that every other member shares.
 * PrepareOutputAsync checks the size limit, signs in, ensures the app folder exists, and
 * optionally prompts for a name and folder. It repeats the prompt until the name is free, then
 * stores the final name with its extension in _uploadFileName. OutputAsync reads that field and
 * the saved folder id and hands them to Uploader, so it depends on PrepareOutputAsync having
 * succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Interop;
using CommonManagedRes;
using OneDrive.Authentication;
using OneDrive.FileManagement;
using OneDrive.Utilities;
using OneDrive.Windows;
using PluginCommon.UI;
using ObsaDex.ExtensibilityFramework.Plugins;
using ObsaDex.ExtensibilityFramework.Plugins.Output;

namespace OneDrive
{
    /// <summary>
    /// Only the authentication manager is disposed; the file provider holds a reference to it and
    /// needs no disposal of its own here.
    /// </summary>
    public sealed class OneDriveOutput : ObsaDexOutput, IDisposable
    {
        /// <summary>
        /// Shared by sign-in, the account dialog, the upload verifier, the file provider and each
        /// Uploader, so all of them see the same signed-in state.
        /// </summary>
        private readonly AuthenticationManager _authManager;
        private readonly OneDriveFileProvider _fileProvider;

        /// <summary>
        /// Holds the bare name while the dialogs edit it, and the name plus extension once
        /// PrepareOutputAsync returns true.
        /// </summary>
        private string _uploadFileName;

        /// <summary>
        /// 10 GiB, that is 10 × 1024³ bytes; because the check is strictly greater-than, a file of
        /// exactly this size is let through.
        /// </summary>
        private const long MaxUploadFileSize = 10737418240L;

        #region Constructor

        public OneDriveOutput(ObsaDexPlugin plugin, ObsaDex.ExtensibilityFramework.IAppContextProvider appContextProvider, string moduleId) : base(plugin, appContextProvider, moduleId)
        {
            // Must run before anything reads PreferencesManager.Prefs, which dereferences a
            // manager field that stays null until Initialize sets it.
            PreferencesManager.Initialize(SettingsDirectory);
            // Set before the authentication manager is created so that the manager works against
            // the cache in this module's settings directory.
            TokenCacheHelper.SetCachePath(SettingsDirectory);
            _authManager = new AuthenticationManager(PluginContext);
            _fileProvider = new OneDriveFileProvider(_authManager, true, PluginContext);
        }

        #endregion

        #region ITechnologyModule Interface

        public override bool CanCancel => true;
        public override bool CanReportProgress => true;
        public override bool CanShowOptions => true;
        /// <summary>
        /// Because only one file is accepted, PrepareOutputAsync and OutputAsync each take
        /// files.First() and ignore any others.
        /// </summary>
        public override bool CanOutputMultiple => false;
        public override bool HasMenu => true;

        /// <summary>
        /// Builds a new list on every read, so callers may change the returned list without
        /// affecting later reads.
        /// </summary>
        public override IEnumerable<FileFormat> SupportedFileFormats => new List<FileFormat>
        {
            FileFormat.M4V,
            FileFormat.MOV,
            FileFormat.MP4,
            FileFormat.CAMREC,
            FileFormat.CAMREC_META,
            FileFormat.CAMREC_XSC,
            FileFormat.CAMREC_MPEG,
            FileFormat.CAMREC_UVC,
            FileFormat.CAMREC_VDA,
            FileFormat.CAMREC_VDA_DIR,
            FileFormat.CAMREC_VITAL,
            FileFormat.CAMTASIA,
            FileFormat.CAMTASIA_ARCHIVE,
            FileFormat.ETTH,
            FileFormat.SMRECZ,
            FileFormat.PDF,
            FileFormat.GIF,
            FileFormat.PNG,
            FileFormat.JPG
        };

        #endregion

        #region IDisposable Interface

        public void Dispose()
        {
            _authManager?.Dispose();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Returns without showing anything if sign-in fails; passing false hides the file-name
        /// prompt, and the name the dialog hands back is dropped.
        /// </summary>
        public override async void ShowOptions()
        {
            var userIsSignedIn = await _authManager.SignInAsync();
            if (!userIsSignedIn)
            {
                return;
            }
            var fileName = string.Empty; //It doesn't matter since this is an options dialog.
            ShowUploadSettingsDialog(false, ref fileName);
        }

        public override List<IOutputMenuItem> GetMenu()
        {
            return new List<IOutputMenuItem>()
            {
                new ButtonOutputMenuItem(PluginResources.OneDrive_UploadingWindowTitle),
                new SeparatorOutputMenuItem(),
                new ButtonOutputMenuItem(PluginResources.MenuTextAccount, ShowAccountForm),
                new ButtonOutputMenuItem(PluginResources.MenuTextOptions, ShowOptions)
            };
        }

        /// <summary>
        /// Loops while the dialog returns true, which sign-out does, so the user is asked to sign
        /// in again at once; a false or null result, or a failed sign-in, ends the loop.
        /// </summary>
        private async void ShowAccountForm()
        {
            var continueRunning = true;
            while (continueRunning)
            {
                if (!await _authManager.SignInAsync())
                {
                    break;
                }
                AccountDialog accountDialog = new AccountDialog(_authManager);
                // Owning the WPF dialog by the host's native window keeps it in front of, and
                // modal to, that window.
                new WindowInteropHelper(accountDialog).Owner = PluginContext.GetParentWindowHwnd();
                continueRunning = accountDialog.ShowDialog() ?? false;
            }
        }

        /// <summary>
        /// Every early exit returns false, and no upload then follows.
        /// </summary>
        protected override async Task<bool> PrepareOutputAsync(string suggestedFileName, IEnumerable<FileMetadata> files, bool promptlessOutput)
        {
            // First() throws on an empty sequence.
            var file = files.First();
            var parentHwnd = PluginContext.GetParentWindowHwnd();

            if (file.FileSize > MaxUploadFileSize)
            {
                PluginCommon.UI.PluginMessageBoxWrapper.ShowModal(parentHwnd,
                    PluginResources.OneDrive_ErrorDialogTitle,
                    null,
                    PluginResources.OneDrive_ErrorFileToLarge,
                    PluginCommon.DataTypes.MessageBoxImageType.Exclamation,
                    PluginResources.ButtonTextOk
                );
                return false;
            }

            var userIsSignedIn = await _authManager.SignInAsync();
            if (!userIsSignedIn)
            {
                return false;
            }
            await _fileProvider.CreateAndSelectObsaDexFolderAsync();

            _uploadFileName = suggestedFileName;
            // The dialog is skipped for promptless output or when the user has turned the prompt
            // off; the name check below still runs in both cases.
            if (!promptlessOutput && PreferencesManager.Prefs.PromptForSettings)
            {
                if (!ShowUploadSettingsDialog(true, ref _uploadFileName))
                {
                    return false;
                }
            }

            var uploadVerifier = new Utilities.UploadVerifier(_authManager, PluginContext);
            // FirstOrDefault yields null for a format with no extensions, and concatenating null
            // leaves the name unchanged.
            var fileExtension = file.Format.GetExtensions().FirstOrDefault();
            // Checks the full name, for example "Demo" + ".mp4", while the dialog keeps editing
            // the bare "Demo"; each clash reopens the dialog with the name prompt, and cancelling
            // it aborts the output.
            while (!await uploadVerifier.EnsureUploadFileNameDoesNotExistAsync(_uploadFileName + fileExtension))
            {
                if (!ShowUploadSettingsDialog(true, ref _uploadFileName))
                {
                    return false;
                }
            }

            var folderExists = await uploadVerifier.EnsureUploadFolderExistsAsync();
            if (!folderExists)
            {
                return false;
            }

            // Appended only after both loops, so the dialogs never show the extension but Uploader
            // receives the complete name.
            _uploadFileName += fileExtension;

            return true;
        }

        protected override async Task<OutputResultInfo> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            var file = files.First();
            var uploader = new Uploader(_authManager);
            // The folder id is read now rather than cached, so a folder chosen in the settings
            // dialog during PrepareOutputAsync is used.
            return await uploader.UploadAsync(file.FilePath, _uploadFileName, PreferencesManager.Prefs.UploadFolderId, listener, cancelToken);
        }

        #endregion

        #region Other

        /// <summary>
        /// Changes the ref name only when the dialog returns OK; an empty name is then replaced by
        /// the default resource name, so an upload never goes out with an empty name.
        /// </summary>
        private bool ShowUploadSettingsDialog(bool promptForFileName, ref string fileName)
        {
            var vm = new OneDriveUploadSettingsVm(promptForFileName, fileName, _fileProvider);
            var result = vm.ShowDialog(PluginContext.GetParentWindowHwnd());
            if (result)
            {
                fileName = vm.FileName;
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = PluginResources.DefaultEmptyFileName;
                }
            }
            return result;
        }

        #endregion
    }
}
