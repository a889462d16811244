/*
 * Holds the URLs for the sign-in flow and for Microsoft Graph drive calls. The authentication
 * constants combine into the authorize URL that the login window opens, and the token endpoint is
 * built from the same base. The drive helpers insert the given item id or name into the path
 * unchanged and use Graph's colon syntax to address items by path.
 */
using System.Web;

namespace OneDrive.Utilities
{
    internal static class Endpoints
    {
        
        #region Endpoints

        private const string AuthenticationEndpoint = "https://login.microsoftonline.com/common/oauth2/v2.0";

        public const string ClientId = "YOUR_CLIENT_ID";

        /// <summary>
        /// LoginWindow.OnNavigating watches for this prefix and reads the code from its query.
        /// </summary>
        public const string RedirectUri = "https://localhost:44315/";

        /// <summary>
        /// offline_access brings the refresh token; User.Read the e-mail; Files.ReadWrite the drive.
        /// </summary>
        public const string Scope = "offline_access User.Read Files.ReadWrite";

        /// <summary>
        /// Static readonly rather than const because it calls UrlEncode; only the scope is encoded.
        /// response_mode=query puts the code in the redirect's query string, and prompt=consent
        /// asks for consent at every sign-in.
        /// </summary>
        public static readonly string LoginUrl = $"{AuthenticationEndpoint}/authorize?" +
                                          $"client_id={ClientId}&" +
                                          $"response_type=code&" +
                                          $"redirect_uri={RedirectUri}&" +
                                          $"scope={HttpUtility.UrlEncode(Scope)}&" +
                                          $"response_mode=query&" +
                                          $"prompt=consent";

        /// <summary>
        /// Can be const because every interpolated part is itself a constant string.
        /// </summary>
        public const string TokenEndpoint = $"{AuthenticationEndpoint}/token";

        public const string CurrentUserEndpoint = "https://graph.microsoft.com/v1.0/me";

        public const string RootDriveEndpoint = "https://graph.microsoft.com/v1.0/me/drive/root";

        public static string DriveChildrenByIdEndpoint(string id)
        {
            return $"https://graph.microsoft.com/v1.0/me/drive/items/{id}/children";
        }

        public static string DriveFileByIdEndpoint(string id)
        {
            return $"https://graph.microsoft.com/v1.0/me/drive/items/{id}";
        }

        public static string DriveFileByNameEndpoint(string folderId, string fileName)
        {
            // The ":/name" form addresses a file by its name inside the given folder, so the
            // caller can look it up without knowing its id.
            return $"https://graph.microsoft.com/v1.0/me/drive/items/{folderId}:/{fileName}";
        }

        public static string DriveFolderByPath(string folderPath)
        {
            return $"https://graph.microsoft.com/v1.0/me/drive/root:/{folderPath}";
        }

        /// <summary>
        /// The children collection of the drive root, where new top-level items are listed and
        /// created.
        /// </summary>
        public static string CreateRootFolder => "https://graph.microsoft.com/v1.0/me/drive/root/children";

        public static string CreateUploadSessionEndpoint(string folderId, string fileName)
        {
            // Path-addressed like DriveFileByNameEndpoint, so a session can be opened for a file
            // that does not exist yet; the response carries the uploadUrl that Uploader reads.
            return $"https://graph.microsoft.com/v1.0/me/drive/items/{folderId}:/{fileName}:/createUploadSession";
        }

        public static string GetCreateLinkEndpoint(string itemId)
        {
            // Uploader posts a JSON body with the link type and scope to this address and reads
            // link.webUrl from the reply.
            return $"https://graph.microsoft.com/v1.0/me/drive/items/{itemId}/createLink";
        }

        public static string DownloadFileEndpoint(string id)
        {
            // Returns the item's raw bytes rather than its metadata.
            return $"https://graph.microsoft.com/v1.0/me/drive/items/{id}/content";
        }

        #endregion
    }
}
