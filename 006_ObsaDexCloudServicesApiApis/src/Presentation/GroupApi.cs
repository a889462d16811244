/*
 * Wraps the group endpoints: listing a group's members, adding or removing a media item by hash,
 * and adding a member with a role. Paths are built as "{groupId}/members" or "{groupId}/videos"
 * under the group base URL. Requests go through ExecuteRequestAsync with the access token
 * provider, and only the member listing reads a response body. TranslateException maps failures by
 * status code, including 409 and 422.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.Api.SystemExtensions;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class GroupApi : IGroupApi
    {
        private readonly IOauth2AccessTokenProvider _accessTokenProvider;
        private readonly HttpClient _httpClient;
        private readonly Uri _apiBaseUrl;

        public GroupApi(IOauth2AccessTokenProvider accessTokenProvider, ApiConfig config, HttpClient httpClient)
        {
            _accessTokenProvider = accessTokenProvider;
            _httpClient = httpClient;
            // The trailing slash is what keeps "{groupId}/members" beneath "group/" rather than
            // replacing that segment.
            _apiBaseUrl = new Uri(new Uri(config.BaseUrl), "api/v1/group/");
        }

        public async Task<List<GroupMember>> GetGroupMembersAsync(string groupId)
        {
            // For groupId "g1" this resolves to ".../api/v1/group/g1/members". A groupId starting
            // with "/" would instead resolve from the host root.
            var path = new Uri(_apiBaseUrl, $"{groupId}/members");
            using (var response = await _httpClient.ExecuteRequestAsync<List<GroupMember>>(path, HttpMethod.Get, null, _accessTokenProvider, null, null, TranslateException).ConfigureAwait(false))
                return response.Body;
        }

        public async Task AddMediaToGroupAsync(string hash, string groupId)
        {
            var path = new Uri(_apiBaseUrl, $"{groupId}/videos");
            // The group is named in the path and the media by hash in the body. Add and remove
            // share this URL and differ only in HTTP method.
            var request = new { Hash = hash };
            await _httpClient.ExecuteRequestAsync(path, HttpMethod.Post, request, _accessTokenProvider, null, null, TranslateException).ConfigureAwait(false);
        }

        public async Task RemoveMediaFromGroupAsync(string hash, string groupId)
        {
            var path = new Uri(_apiBaseUrl, $"{groupId}/videos");
            var request = new { Hash = hash };
            // The DELETE carries the same Hash body as the add, because the URL alone names only
            // the group.
            await _httpClient.ExecuteRequestAsync(path, HttpMethod.Delete, request, _accessTokenProvider, null, null, TranslateException).ConfigureAwait(false);
        }

        public async Task AddMemberToGroupAsync(string memberEmail, string role, string groupId)
        {
            var path = new Uri(_apiBaseUrl, $"{groupId}/members");
            // Posts to the same members URL that GetGroupMembersAsync reads; the member is
            // identified by email, not by id.
            var request = new { MemberEmail = memberEmail, Role = role };
            await _httpClient.ExecuteRequestAsync(path, HttpMethod.Post, request, _accessTokenProvider, null, null, TranslateException).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds two cases beyond the other APIs: 409 becomes UserAlreadyInGroupException and 422
        /// becomes ArgumentException. Neither derives from PresentApiException, so a caller
        /// catching only PresentApiException will not catch them.
        /// </summary>
        private static Exception TranslateException(HttpOperationException ex)
        {
            switch (ex.Response.StatusCode)
            {
                case HttpStatusCode.Conflict:
                    return new UserAlreadyInGroupException(string.Format("user is already a group member. response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                    return new UnauthorizedUserException(string.Format("user is not authorized. response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                case HttpStatusCode.NotFound:
                case HttpStatusCode.BadRequest:
                    return new EntityNotFoundException(string.Format("group was not found. response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                // The numeric cast selects status 422, reported here as media that was not found.
                case (HttpStatusCode)422:
                    return new ArgumentException(string.Format("media was not found. response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);

                default:
                    return new PresentApiException(string.Format("Request failed. response status: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);
            }
        }

    }
}
