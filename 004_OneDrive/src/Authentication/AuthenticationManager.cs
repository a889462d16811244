using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Interop;
using CommonManagedRes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OneDrive.Utilities;
using OneDrive.Windows;
using PluginCommon.DataTypes;
using PluginCommon.UI;
using PluginCommon.Utils;
using ObsaDex.ExtensibilityFramework.Plugins;

namespace OneDrive.Authentication
{
    /// <summary>
    /// Signs the user in with the authorization-code flow and holds the token that the requests
    /// to the drive carry.
    /// </summary>
    internal sealed class AuthenticationManager : IDisposable
    {
        private readonly PluginContext _pluginContext;
        private readonly HttpClient _httpClient = new HttpClient();
        private JObject _token;

        #region Constructor

        public AuthenticationManager(PluginContext pluginContext)
        {
            _pluginContext = pluginContext;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True for a personal account, false for a work or school one. Read at sign-in.
        /// </summary>
        public bool IsOneDrivePersonalAccount { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the cached token, refreshed when it has expired; without one, LoginWindow asks the
        /// user and its authorization code is redeemed. The user's e-mail and root folder then go
        /// into the preferences.
        /// </summary>
        /// <returns>False when the user closes the login window without signing in, or sign-in fails.</returns>
        public async Task<bool> SignInAsync()
        {
            _token = TokenCacheHelper.Load();
            if (_token != null && _token["expires_on"].Value<DateTime>() <= DateTime.UtcNow)
            {
                _token = await RequestTokenAsync("refresh_token", "refresh_token", _token["refresh_token"]?.Value<string>());
            }
            if (_token == null)
            {
                var loginWindow = new LoginWindow();
                new WindowInteropHelper(loginWindow).Owner = _pluginContext.GetParentWindowHwnd();
                loginWindow.ShowDialog();
                if (loginWindow.AuthorizationCode == null)
                {
                    return false;
                }
                _token = await RequestTokenAsync("authorization_code", "code", loginWindow.AuthorizationCode);
            }

            var user = _token == null ? null : await GetAuthenticatedRequestHelper().SendGetRequestAsync(Endpoints.CurrentUserEndpoint);
            var root = user == null ? null : await GetAuthenticatedRequestHelper().SendGetRequestAsync(Endpoints.RootDriveEndpoint);
            if (root == null)
            {
                // A token the drive refuses is dropped, so that the next try asks the user again.
                SignOut();
                PluginMessageBoxWrapper.ShowModal(_pluginContext.GetParentWindowHwnd(),
                    PluginResources.OneDrive_ErrorDialogTitle,
                    null,
                    PluginResources.OneDrive_ErrorOneDriveCommunication,
                    MessageBoxImageType.Error,
                    PluginResources.ButtonTextOk);
                return false;
            }
            TokenCacheHelper.Save(_token);

            var userJson = JObject.Parse(user);
            var rootJson = JObject.Parse(root);
            PreferencesManager.Prefs.UserEmail = userJson["mail"]?.Value<string>() ?? userJson["userPrincipalName"]?.Value<string>();
            PreferencesManager.Prefs.RootFolderId = rootJson["id"].Value<string>();
            PreferencesManager.Write();
            IsOneDrivePersonalAccount = rootJson["parentReference"]?["driveType"]?.Value<string>() == "personal";
            return true;
        }

        /// <summary>
        /// Drops the cached token; the next sign-in asks the user again.
        /// </summary>
        public void SignOut()
        {
            _token = null;
            TokenCacheHelper.Clear();
        }

        /// <summary>
        /// Only valid after a successful SignInAsync.
        /// </summary>
        public AuthenticatedRequestHelper GetAuthenticatedRequestHelper()
        {
            return new AuthenticatedRequestHelper(_httpClient, _token["access_token"].Value<string>());
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Redeems a grant at the token endpoint. The answer gets the time it expires at, a minute
        /// early so that a token is never used as it runs out.
        /// </summary>
        /// <returns>The token, or null if the grant is refused.</returns>
        private async Task<JObject> RequestTokenAsync(string grantType, string grantName, string grant)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", Endpoints.ClientId },
                { "grant_type", grantType },
                { grantName, grant ?? string.Empty },
                { "redirect_uri", Endpoints.RedirectUri },
                { "scope", Endpoints.Scope }
            });
            try
            {
                using (var response = await _httpClient.PostAsync(Endpoints.TokenEndpoint, content))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }
                    var token = JObject.Parse(await response.Content.ReadAsStringAsync());
                    token["expires_on"] = DateTime.UtcNow.AddSeconds(token["expires_in"].Value<int>() - 60);
                    return token;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is JsonException)
            {
                return null;
            }
        }

        #endregion
    }
}
