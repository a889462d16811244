/*
 * Builds the API wrappers from one shared configuration and HttpClient, and each Create call
 * returns a new instance. Callers supply an access token provider per wrapper, except for instance
 * information, which takes none.
 */
using System.Net.Http;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class PresentApiFactory : IPresentApiFactory
    {
        private readonly ApiConfig _config;
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Both are reference types, so every wrapper built here sends through this same HttpClient
        /// instance and reads this same config.
        /// </summary>
        public PresentApiFactory(ApiConfig config, HttpClient httpClient)
        {
            _config = config;
            _httpClient = httpClient;
        }

        public IUserApi CreateUserApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new UserApi(accessTokenProvider, _config, _httpClient);
        }

        public IMediaApi CreateMediaApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new MediaApi(accessTokenProvider, _config, _httpClient);
        }

        /// <summary>
        /// Needs no token provider, because InstanceInformationApi sends its request without one.
        /// </summary>
        public IInstanceInformationApi CreateInstanceInformationApi()
        {
            return new InstanceInformationApi(_config, _httpClient);
        }

        public IGroupApi CreateGroupApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new GroupApi(accessTokenProvider, _config, _httpClient);
        }

        public IFolderApi CreateFolderApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new FolderApi(accessTokenProvider, _config, _httpClient);
        }
    }
}
