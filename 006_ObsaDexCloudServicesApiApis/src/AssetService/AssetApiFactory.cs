/*
 * Keeps one ApiConfig and one HttpClient and hands both to every asset or collection client it
 * builds. Each client is bound to the token provider passed for that call.
 */
using System.Net.Http;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public class AssetApiFactory : IAssetApiFactory
    {
        private readonly ApiConfig _config;
        private readonly HttpClient _httpClient;

        public AssetApiFactory(ApiConfig config, HttpClient httpClient)
        {
            _config = config;
            _httpClient = httpClient;
        }

        /// <summary>
        /// Each call builds a new instance and caches nothing. Only the token provider differs
        /// between instances.
        /// </summary>
        public IAssetApi CreateAssetApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new AssetApi(accessTokenProvider, _config, _httpClient);
        }

        public ICollectionApi CreateCollectionApi(IOauth2AccessTokenProvider accessTokenProvider)
        {
            return new CollectionApi(accessTokenProvider, _config, _httpClient);
        }
    }
}
