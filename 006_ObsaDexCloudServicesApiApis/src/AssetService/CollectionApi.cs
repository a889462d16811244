/*
 * Lists, creates and deletes asset collections under the same "api/v2/" base as AssetApi. It calls
 * the shorter ExecuteRequestAsync overload with no translation callback. Instead, each method
 * catches HttpOperationException itself and maps status codes in its own way. Each method
 * validates its input and sends one request.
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
    public class CollectionApi : ICollectionApi
    {
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;
        private readonly Uri _baseApiUrl;
        private readonly HttpClient _httpClient;

        public CollectionApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
        {
            _accessTokenProvider = accessTokenProvider;
            // This must match the base built in AssetApi, because both clients address the same
            // service root.
            _baseApiUrl = new Uri(new Uri(config.BaseUrl), "api/v2/");
            _httpClient = httpClient;
        }

        /// <summary>
        /// Returns the list from the response body. A 404 becomes ResourceDoesNotExistException.
        /// Every other failure status, 401 included, becomes UnexpectedServerResponseException.
        /// </summary>
        public async Task<List<AssetCollection>> GetAllCollectionsAsync()
        {
            var url = new Uri(_baseApiUrl, "collections");

            try
            {
                using (var response = await _httpClient.ExecuteRequestAsync<List<AssetCollection>>(url, HttpMethod.Get,
                        null, _accessTokenProvider)
                    .ConfigureAwait(false))
                {
                    return response.Body;
                }
            }
            catch (HttpOperationException ex)
            {
                if (ex.Response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new ResourceDoesNotExistException(ex.Response.Content, ex);
                }

                throw new UnexpectedServerResponseException(ex.Response.Content, ex);
            }
        }
        
        /// <summary>
        /// The checks run in order: name present, name without upper-case letters, title present,
        /// description present. This is the same lower-case rule CreateAssetAsync applies to the
        /// collection name, so a name accepted here also passes there. A null request throws
        /// NullReferenceException.
        /// </summary>
        public async Task CreateCollectionAsync(CreateCollectionRequest createRequest)
        {
            if (string.IsNullOrWhiteSpace(createRequest.Name))
            {
                throw new ArgumentException("The collection name cannot be empty");
            }

            if (createRequest.Name.Any(char.IsUpper))
            {
                throw new ArgumentException("The collection name must contain only lower-case characters");
            }

            if (string.IsNullOrWhiteSpace(createRequest.Title))
            {
                throw new ArgumentException("The collection title cannot be empty");
            }

            if (string.IsNullOrWhiteSpace(createRequest.Description))
            {
                throw new ArgumentException("The collection description cannot be empty");
            }

            var url = new Uri(_baseApiUrl, "collections");

            try
            {
                // Nothing is read from the response. Success is simply the absence of an
                // exception.
                await _httpClient.ExecuteRequestAsync(url, HttpMethod.Post,
                        createRequest, _accessTokenProvider)
                    .ConfigureAwait(false);
            }
            catch (HttpOperationException ex)
            {
                switch (ex.Response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedException(ex.Response.Content, ex);
                    // The message here names the collection from the request, while the other
                    // branches pass on the server's response content.
                    case HttpStatusCode.Conflict:
                        throw new ResourceAlreadyExistsException("This collection already exists: " + createRequest.Name,
                            ex);
                    default:
                        throw new UnexpectedServerResponseException(ex.Response.Content, ex);
                }
            }
        }

        /// <summary>
        /// The name goes into the path without escaping.
        /// </summary>
        public async Task DeleteCollectionAsync(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("The collection name cannot be null or empty", nameof(name));
            }

            var url = new Uri(_baseApiUrl, "collections/" + name);

            try
            {
                await _httpClient.ExecuteRequestAsync(url, HttpMethod.Delete, null, _accessTokenProvider)
                    .ConfigureAwait(false);
            }
            catch (HttpOperationException ex)
            {
                // This switch has no Conflict case, so a 409 lands in the default branch.
                switch (ex.Response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        throw new UnauthorizedException(ex.Response.Content, ex);
                    case HttpStatusCode.NotFound:
                        throw new ResourceDoesNotExistException(ex.Response.Content, ex);
                    default:
                        throw new UnexpectedServerResponseException(ex.Response.Content, ex);
                }
            }
        }
    }
}
