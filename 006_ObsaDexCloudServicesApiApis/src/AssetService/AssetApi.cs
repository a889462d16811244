/*
 * Sends requests for single assets and asset lists to a remote asset service, and creates and
 * deletes assets there. Each public method first checks its arguments and then builds a URL under
 * the "api/v2/" base. It sends one request through the ExecuteRequestAsync extension, using the
 * shared HttpClient and token provider. Every call hands over TranslateException, which turns an
 * HttpOperationException's status code into a typed exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.Api.SystemExtensions;
using ObsaDex.CloudServices.Api.Models.AssetService;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public class AssetApi : IAssetApi
    {
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;
        private readonly Uri _baseApiUrl;
        private readonly HttpClient _httpClient;

        public AssetApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
        {
            _accessTokenProvider = accessTokenProvider;
            _baseApiUrl = new Uri(new Uri(config.BaseUrl), "api/v2/");
            _httpClient = httpClient;
        }

        public async Task<Asset> GetAssetAsync(string collectionName, string assetKey)
        {
            if (string.IsNullOrWhiteSpace(collectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty", nameof(collectionName));
            }

            if (string.IsNullOrWhiteSpace(assetKey))
            {
                throw new ArgumentException("The asset key cannot be null or empty", nameof(assetKey));
            }

            // The collection name and key are placed into the path as given. Unlike the filter in
            // GetAssetsInCollectionAsync, they are not escaped.
            var url = new Uri(_baseApiUrl, "assets/" + collectionName + "/" + assetKey);

            // The response is disposed when the using block exits, after Body has been taken as
            // the return value.
            using (var response =
                await _httpClient.ExecuteRequestAsync<Asset>(url, HttpMethod.Get, null, _accessTokenProvider, null, null,
                    TranslateException).ConfigureAwait(false))

            {
                return response.Body;
            }
        }

        /// <summary>
        /// Both a blank collection name and a missing name give ArgumentException. A blank filter
        /// is treated the same as no filter.
        /// </summary>
        public async Task<List<Asset>> GetAssetsInCollectionAsync(string collectionName, string filter = null)
        {
            if (string.IsNullOrWhiteSpace(collectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty", nameof(collectionName));
            }

            var requestUrl = "assets/" + collectionName;
            // A null or blank filter sends no query string at all; any other is escaped whole.
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // For example, the filter "a b&c" becomes "?filter=a%20b%26c", so the & cannot
                // start a second query parameter.
                requestUrl = requestUrl + "?filter=" + Uri.EscapeDataString(filter);
            }

            var url = new Uri(_baseApiUrl, requestUrl);

            using (var response =
                await _httpClient.ExecuteRequestAsync<List<Asset>>(url, HttpMethod.Get, null, _accessTokenProvider, null,
                    null, TranslateException).ConfigureAwait(false))

            {
                return response.Body;
            }
        }

        /// <summary>
        /// The checks run in order: collection name present, collection name without upper-case
        /// letters, asset name present, content present. The first failure throws an
        /// ArgumentException with no parameter name. A null createRequest throws
        /// NullReferenceException at the first property read.
        /// </summary>
        public async Task<Asset> CreateAssetAsync(CreateAssetRequest createRequest)
        {
            if (string.IsNullOrWhiteSpace(createRequest.CollectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty");
            }

            // Only upper-case letters are rejected, so "photos-2" passes while "Photos" fails on
            // the 'P'. char.IsUpper also catches non-ASCII capitals.
            if (createRequest.CollectionName.Any(char.IsUpper))
            {
                throw new ArgumentException("The collection name must contain only lower-case characters");
            }

            if (string.IsNullOrWhiteSpace(createRequest.Name))
            {
                throw new ArgumentException("The asset name cannot be null or empty");
            }

            if (string.IsNullOrWhiteSpace(createRequest.Content))
            {
                throw new ArgumentException("The asset content cannot be null or empty");
            }

            // The collection travels inside the POST body, not in the URL.
            var url = new Uri(_baseApiUrl, "assets");

            using (var response =
                await _httpClient.ExecuteRequestAsync<Asset>(url, HttpMethod.Post, createRequest, _accessTokenProvider,
                    null, null, TranslateException).ConfigureAwait(false))

            {
                return response.Body;
            }
        }

        /// <summary>
        /// A successful call returns nothing. No response body is read.
        /// </summary>
        public async Task DeleteAssetAsync(string collectionName, string assetKey)
        {
            if (string.IsNullOrWhiteSpace(collectionName))
            {
                throw new ArgumentException("The collection name cannot be null or empty", nameof(collectionName));
            }

            if (string.IsNullOrWhiteSpace(assetKey))
            {
                throw new ArgumentException("The asset key cannot be null or empty", nameof(assetKey));
            }

            var url = new Uri(_baseApiUrl, "assets/" + collectionName + "/" + assetKey);

            await _httpClient.ExecuteRequestAsync(url, HttpMethod.Delete, null, _accessTokenProvider, null, null,
                TranslateException).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the exception and does not throw it. The mapping is 401 to
        /// UnauthorizedException, 404 to ResourceDoesNotExistException, and 409 to
        /// ResourceAlreadyExistsException. Every other status, including 403, becomes
        /// UnexpectedServerResponseException. In each case the response content is the message and
        /// the original exception is kept as the inner one.
        /// </summary>
        private static Exception TranslateException(HttpOperationException ex)
        {
            switch (ex.Response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    return new UnauthorizedException(ex.Response.Content, ex);
                case HttpStatusCode.NotFound:
                    return new ResourceDoesNotExistException(ex.Response.Content, ex);
                case HttpStatusCode.Conflict:
                    return new ResourceAlreadyExistsException(ex.Response.Content, ex);
                default:
                    return new UnexpectedServerResponseException(ex.Response.Content, ex);
            }
        }
    }
}
