/*
 * Wraps the service's folder endpoints: creating a folder and fetching a user's root folder. Each
 * method builds a URL under the folder base URL set in the constructor. It sends the request
 * through ExecuteRequestAsync with the access token provider and returns the FolderDto body before
 * the response is disposed. Failed calls are mapped by status code in TranslateException.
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
    public class FolderApi : IFolderApi
    {
        /// <summary>
        /// Resolved against the folder base URL, this gives ".../api/v1/folder/root".
        /// </summary>
        private const string _rootFolder = "root";
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;
        private readonly HttpClient _httpClient;
        private readonly Uri _folderApiBaseUrl;

        public FolderApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
        {
            _accessTokenProvider = accessTokenProvider;
            _httpClient = httpClient;
            _folderApiBaseUrl = new Uri(new Uri(config.BaseUrl), "api/v1/folder/");
        }
        public async Task<FolderDto> CreateFolderAsync(string obsaDexId, string name, string parentFolderHash = null)
        {
            var request = new CreateFolderRequest
            {
                ObsaDexId = obsaDexId,
                Name = name
            };
            // The parent hash is resolved as a relative path, so a hash "abc" posts to
            // ".../api/v1/folder/abc".
            var fullPath = new Uri(_folderApiBaseUrl, parentFolderHash);

            using (var response = await _httpClient.ExecuteRequestAsync<FolderDto>(fullPath, HttpMethod.Post, request, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
                return response.Body;
        }

        public async Task<FolderDto> GetRootFolderAsync(string obsaDexId)
        {
            // The user is named in the query string, giving
            // ".../api/v1/folder/root?userId=<obsaDexId>".
            var path = new Uri(_folderApiBaseUrl, _rootFolder)
                .AddQueryString("userId", obsaDexId);
            using (var response = await _httpClient.ExecuteRequestAsync<FolderDto>(path, HttpMethod.Get, null, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
                return response.Body;

        }

        /// <summary>
        /// Maps 401 and 403 to UnauthorizedUserException, 404 and also 400 to
        /// EntityNotFoundException, and anything else to PresentApiException. Each message carries
        /// the status code and response content, and the original is kept as the inner exception.
        /// </summary>
        private static Exception TranslateException(HttpOperationException ex)
        {
            switch (ex.Response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    return new UnauthorizedUserException(string.Format("user is not authorized. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                case HttpStatusCode.NotFound:
                case HttpStatusCode.BadRequest:
                    return new EntityNotFoundException(string.Format("folder was not found. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                default:
                    return new PresentApiException(string.Format("request failed. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);
            }
        }

    }
}
