/*
 * Runs checks against the upload folder id saved in the preferences before an upload. Each check
 * shows an exclamation message box with no header and answers false when it finds a problem. The
 * name check treats any successful lookup as an existing file. The folder check loads the saved id
 * through a OneDriveFileProvider and accepts it only if the item exists and is a folder.
 */
using System;
using System.Threading.Tasks;
using CommonManagedRes;
using OneDrive.Authentication;
using OneDrive.FileManagement;
using PluginCommon.DataTypes;
using PluginCommon.UI;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace OneDrive.Utilities
{
    /// <summary>
    /// Checks the saved upload folder before an upload, telling the user what stops it.
    /// </summary>
    internal sealed class UploadVerifier
    {
        private readonly AuthenticationManager _authManager;
        private readonly PluginContext _pluginContext;

        public UploadVerifier(AuthenticationManager authManager, PluginContext pluginContext)
        {
            _authManager = authManager;
            _pluginContext = pluginContext;
        }

        /// <returns>False when the upload folder already holds a file named fileName.</returns>
        public async Task<bool> EnsureUploadFileNameDoesNotExistAsync(string fileName)
        {
            // The name is escaped so that characters such as spaces or '#' stay inside the URL
            // path.
            var endpoint = Endpoints.DriveFileByNameEndpoint(PreferencesManager.Prefs.UploadFolderId, Uri.EscapeDataString(fileName));
            // A null answer covers both a missing file and any other failed request, and either
            // lets the upload go on.
            if (await _authManager.GetAuthenticatedRequestHelper().SendGetRequestAsync(endpoint) == null)
            {
                return true;
            }
            ShowError(string.Format(PluginResources.OneDrive_ErrorFileExists, fileName));
            return false;
        }

        /// <returns>False when the saved upload folder is gone.</returns>
        public async Task<bool> EnsureUploadFolderExistsAsync()
        {
            // A new provider is created for each call. A null result or an item that is not a
            // folder both count as missing.
            var folder = await new OneDriveFileProvider(_authManager, true, _pluginContext).GetFileInfoAsync(PreferencesManager.Prefs.UploadFolderId);
            if (folder != null && folder.IsFolderType)
            {
                return true;
            }
            ShowError(PluginResources.OneDrive_ErrorUploadFolderMissing);
            return false;
        }

        private void ShowError(string message)
        {
            PluginMessageBoxWrapper.ShowModal(_pluginContext.GetParentWindowHwnd(),
                PluginResources.OneDrive_ErrorDialogTitle,
                null,
                message,
                MessageBoxImageType.Exclamation,
                PluginResources.ButtonTextOk);
        }
    }
}
