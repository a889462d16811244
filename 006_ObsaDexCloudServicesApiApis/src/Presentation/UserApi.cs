/*
 * Wraps the user endpoints: provisioning a user, identified either by ObsaDex id or by email with
 * an optional display name, and reading a profile. Both provisioning entry points build a
 * ProvisionUserRequest and share one private POST to the user base URL. The profile is a GET on
 * "profile" beneath that URL. TranslateException maps failures by status code.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.Api.SystemExtensions;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UserApi : IUserApi
    {
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;
        private readonly HttpClient _httpClient;
        private readonly Uri _userApiBaseUrl;

        public UserApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
        {
            _accessTokenProvider = accessTokenProvider;
            _httpClient = httpClient;
            _userApiBaseUrl = new Uri(new Uri(config.BaseUrl), "api/v1/user/");
        }

        public async Task<bool> EnsureUserIsProvisionedByObsaDexIdAsync(string obsaDexId)
        {
            var request = new ProvisionUserRequest
            {
                ObsaDexId = obsaDexId
            };

            // The response body is discarded; reaching the next line only means the POST did not
            // throw.
            await EnsureUserIsProvisionedInternalAsync(request).ConfigureAwait(false);

            // Always true once the call returns; failures surface only as exceptions, never as
            // false.
            return true;
        }

        public async Task<ProvisionUserResponse> EnsureUserIsProvisionedAsync(string emailAddress, string displayName = null)
        {
            var request = new ProvisionUserRequest
            {
                EmailAddress = emailAddress,
                DisplayName = displayName
            };

            // Unlike the id-based variant, this returns the ProvisionUserResponse to the caller.
            return await EnsureUserIsProvisionedInternalAsync(request).ConfigureAwait(false);
        }

        private async Task<ProvisionUserResponse> EnsureUserIsProvisionedInternalAsync(ProvisionUserRequest request)
        {
            // Both variants post to ".../api/v1/user/" itself; only the request fields differ.
            using (var response = await _httpClient.ExecuteRequestAsync<ProvisionUserResponse>(_userApiBaseUrl, HttpMethod.Post, request, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
                return response.Body;
        }


        public async Task<PresentProfile> GetProfileAsync()
        {
            // The base URL's trailing slash makes this resolve to ".../api/v1/user/profile".
            var path = new Uri(_userApiBaseUrl, "profile");
            using (var response = await _httpClient.ExecuteRequestAsync<PresentProfile>(path, HttpMethod.Get, null, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
                return response.Body;
        }

        /// <summary>
        /// Only 401 becomes UnauthorizedUserException here, so a 403 falls to the default
        /// PresentApiException, unlike FolderApi and GroupApi. 404 and 400 become
        /// EntityNotFoundException, and 422 becomes InvalidDataException, which does not derive
        /// from PresentApiException.
        /// </summary>
        private static Exception TranslateException(HttpOperationException ex)
        {
            switch (ex.Response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    return new UnauthorizedUserException(string.Format("user is not authorized. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                case HttpStatusCode.NotFound:
                case HttpStatusCode.BadRequest:
                    return new EntityNotFoundException(string.Format("user was not found. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                case (HttpStatusCode)422:
                    return new InvalidDataException(string.Format("data provided was not valid.  status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                default:
                    return new PresentApiException(string.Format("request failed. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);
            }

        }
    }
}
