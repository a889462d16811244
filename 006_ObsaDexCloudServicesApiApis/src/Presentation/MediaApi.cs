/*
 * Wraps the v3 media endpoints: creating media, then reading, completing and deleting it by hash.
 * Each call goes through ExecuteRequestAsync with the access token provider and
 * TranslateException. It then requires one exact status (201, 200, 202 or 204) and throws
 * MediaApiException when another code arrives. Delete treats a not-found result as already done.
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
    public class MediaApi : IMediaApi
    {
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;
        private readonly HttpClient _httpClient;
        private readonly Uri _mediaApiBaseUrl;

        public MediaApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
        {
            _accessTokenProvider = accessTokenProvider;
            _httpClient = httpClient;
            // This base uses v3 while the other wrappers use v1. The trailing slash lets a hash
            // resolve to ".../api/v3/media/<hash>".
            _mediaApiBaseUrl = new Uri(new Uri(config.BaseUrl), "api/v3/media/");
        }

        public async Task<BaseMediaDto> CreateAsync(CreateMediaRequest createMediaRequest)
        {
            using (var response = await _httpClient.ExecuteRequestAsync<BaseMediaDto>(_mediaApiBaseUrl, HttpMethod.Post, createMediaRequest, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
            {
                // Only 201 is accepted, so a 200 OK reaching this point still throws. This
                // MediaApiException has no inner exception.
                if (response.Response.StatusCode != HttpStatusCode.Created)
                    throw new MediaApiException(string.Format("Failed to create media, response status: {0} content: {1}", response.Response.StatusCode, response.Response.Content));
                return response.Body;
            }
        }

        public async Task<BaseMediaDto> GetAsync(string hash)
        {
            var path = new Uri(_mediaApiBaseUrl, hash);
            using (var response = await _httpClient.ExecuteRequestAsync<BaseMediaDto>(path, HttpMethod.Get, null, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
            {
                // Any status other than 200 throws here, even when the request itself did not
                // fail.
                if (response.Response.StatusCode != HttpStatusCode.OK)
                    throw new MediaApiException(string.Format("Failed to get media, response status: {0} content: {1}", response.Response.StatusCode, response.Response.Content));
                return response.Body;
            }
        }

        public async Task CompleteAsync(string hash, CompleteMediaRequest completeMediaRequest)
        {
            var path = new Uri(_mediaApiBaseUrl, hash);
            // The response is typed BaseMediaDto, but its body is never read; only a 202 Accepted
            // status lets the method return.
            using (var response = await _httpClient.ExecuteRequestAsync<BaseMediaDto>(path, HttpMethod.Put, completeMediaRequest, _accessTokenProvider, null, null, TranslateException)
                .ConfigureAwait(false))
            {
                if (response.Response.StatusCode != HttpStatusCode.Accepted)
                    throw new MediaApiException(string.Format("Failed to complete media, response status: {0} content: {1}", response.Response.StatusCode, response.Response.Content));
            }
        }

        public async Task DeleteAsync(string hash)
        {
            var path = new Uri(_mediaApiBaseUrl, hash);
            // The try covers the request so that MediaNotFoundException, which TranslateException
            // builds for a 404, is swallowed and deleting media that is already gone returns
            // normally. Any other failure, or a success code other than 204, still throws.
            try
            {
                using (var response = await _httpClient.ExecuteRequestAsync<BaseMediaDto>(path, HttpMethod.Delete, null, _accessTokenProvider, null, null, TranslateException)
                    .ConfigureAwait(false))
                {
                    if (response.Response.StatusCode != HttpStatusCode.NoContent)
                        throw new MediaApiException(string.Format("Failed to delete media, response status: {0} content: {1}", response.Response.StatusCode, response.Response.Content));
                }
            }
            catch (MediaNotFoundException)
            {
                //Ignore not found exceptions on delete
            }
        }

        /// <summary>
        /// Only 404 gets its own type, MediaNotFoundException, which DeleteAsync depends on. Every
        /// other status becomes MediaApiException with the status and content in the message and
        /// the original as the inner exception.
        /// </summary>
        private static Exception TranslateException(HttpOperationException ex)
        {
            if (ex.Response.StatusCode == HttpStatusCode.NotFound)
                return new MediaNotFoundException(string.Format("Failed to get media, response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

            return new MediaApiException(string.Format("Failed to get media, response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);
        }


    }
}
