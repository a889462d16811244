using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonManagedRes;
using FileSystemUI;
using FileSystemUI.ViewModels;
using Newtonsoft.Json.Linq;
using OneDrive.Authentication;
using OneDrive.Utilities;
using PluginCommon.DataTypes;
using PluginCommon.UI;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace OneDrive.FileManagement
{
    /// <summary>
    /// The signed-in user's drive, for the file dialog, the upload folder and the import.
    /// </summary>
    internal sealed class OneDriveFileProvider : IFileSystemProvider
    {
        /// <summary>
        /// The folder under the root that uploads go to until the user picks another.
        /// </summary>
        private const string ObsaDexFolderName = "ObsaDex";

        private readonly AuthenticationManager _authManager;
        private readonly bool _foldersOnly;
        private readonly PluginContext _pluginContext;

        #region Constructor

        /// <summary>
        /// With foldersOnly, folder listings leave files out.
        /// </summary>
        public OneDriveFileProvider(AuthenticationManager authManager, bool foldersOnly, PluginContext pluginContext)
        {
            _authManager = authManager;
            _foldersOnly = foldersOnly;
            _pluginContext = pluginContext;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// On the first run, and for a user not seen before, finds or creates the app's folder
        /// under the root, saves it as the upload folder and records the user. Otherwise the
        /// saved upload folder stays.
        /// </summary>
        public async Task CreateAndSelectObsaDexFolderAsync()
        {
            var prefs = PreferencesManager.Prefs;
            if (!prefs.FirstRun && prefs.CurrentUserHasLoggedInBefore)
            {
                return;
            }
            var requestHelper = _authManager.GetAuthenticatedRequestHelper();
            var folder = await requestHelper.SendGetRequestAsync(Endpoints.DriveFolderByPath(ObsaDexFolderName))
                ?? await requestHelper.SendPostRequestAsync(Endpoints.CreateRootFolder,
                    new StringContent("{ \"name\": \"" + ObsaDexFolderName + "\", \"folder\": { } }", Encoding.UTF8, "application/json"));
            if (folder == null)
            {
                return;
            }
            prefs.UploadFolderId = JObject.Parse(folder)["id"].Value<string>();
            if (!prefs.CurrentUserHasLoggedInBefore)
            {
                prefs.PreviousUsers.Add(prefs.RootFolderId);
            }
            prefs.FirstRun = false;
            PreferencesManager.Write();
        }

        public async Task<FileSystemItemViewModel> GetFileInfoAsync(string id)
        {
            var result = await _authManager.GetAuthenticatedRequestHelper().SendGetRequestAsync(Endpoints.DriveFileByIdEndpoint(id));
            return result == null ? null : ToItem(JObject.Parse(result));
        }

        /// <summary>
        /// Follows the listing's next pages. A listing that fails is told to the user and gives
        /// what was read until then.
        /// </summary>
        public async Task<IEnumerable<FileSystemItemViewModel>> GetChildrenAsync(string folderId)
        {
            var items = new List<FileSystemItemViewModel>();
            var requestHelper = _authManager.GetAuthenticatedRequestHelper();
            var url = Endpoints.DriveChildrenByIdEndpoint(folderId);
            while (url != null)
            {
                var result = await requestHelper.SendGetRequestAsync(url);
                if (result == null)
                {
                    PluginMessageBoxWrapper.ShowModal(_pluginContext.GetParentWindowHwnd(),
                        PluginResources.OneDrive_ErrorDialogTitle,
                        null,
                        PluginResources.OneDrive_ErrorOneDriveCommunication,
                        MessageBoxImageType.Error,
                        PluginResources.ButtonTextOk);
                    break;
                }
                var json = JObject.Parse(result);
                foreach (var child in json["value"])
                {
                    var item = ToItem(child);
                    if (!_foldersOnly || item.IsFolderType)
                    {
                        items.Add(item);
                    }
                }
                url = json["@odata.nextLink"]?.Value<string>();
            }
            return items;
        }

        /// <summary>
        /// Saves the file's content in filePath, reporting the percentage done.
        /// </summary>
        /// <returns>False when the download fails or is cancelled.</returns>
        public Task<bool> DownloadFileAsync(string id, string filePath, Action<int> reportProgress, CancellationToken cancelToken)
        {
            return _authManager.GetAuthenticatedRequestHelper().DownloadFileAsync(Endpoints.DownloadFileEndpoint(id), filePath, reportProgress, cancelToken);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The root has no parent id and is shown under the drive's name.
        /// </summary>
        private static FileSystemItemViewModel ToItem(JToken json)
        {
            var id = json["id"].Value<string>();
            var parentId = json["parentReference"]?["id"]?.Value<string>();
            var name = parentId == null ? PluginResources.OneDrive_RootFolderName : json["name"].Value<string>();
            if (json["folder"] != null)
            {
                return new FileSystemFolderViewModel(id, name, parentId);
            }
            return new FileSystemFileViewModel(id, name, parentId);
        }

        #endregion
    }
}
