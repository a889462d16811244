/*
 * Sends one HTTP request and turns the outcome into either an HttpOperationResponse or an
 * exception. The generic overload runs the text overload and deserializes its Body with the same
 * serializer settings, so both share one status check and one error path. The response message is
 * disposed inside the call; only its status and text survive, in the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.SystemExtensions
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Sends one request and returns the response text as Body. The body goes out as JSON, and a
        /// token provider adds "Authorization: Bearer &lt;token&gt;". A status outside 2xx throws
        /// HttpOperationException, or what translateException makes of it when given.
        /// </summary>
        public static async Task<HttpOperationResponse> ExecuteRequestAsync(this HttpClient httpClient, Uri url,
            HttpMethod method = null, object body = null, IOauth2AccessTokenProvider accessTokenProvider = null,
            IDictionary<string, string> headers = null, JsonSerializerSettings serializerSettings = null,
            Func<HttpOperationException, Exception> translateException = null)
        {
            // With no method given the request is a GET; with no body it carries no content and no
            // Content-Type.
            var request = new HttpRequestMessage(method ?? HttpMethod.Get, url);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, serializerSettings), Encoding.UTF8,
                    "application/json");
            }

            if (accessTokenProvider != null)
            {
                // The token is fetched for every request, before sending.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer",
                    await accessTokenProvider.GetAccessTokenAsync().ConfigureAwait(false));
            }

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // Values go in as given; a header the request collection refuses, such as
                    // Content-Type, is skipped because the false result is ignored.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            var wrapper = new HttpResponseMessageWrapper();
            using (var response = await httpClient.SendAsync(request).ConfigureAwait(false))
            {
                wrapper.StatusCode = response.StatusCode;
                // Status and text are copied while the response is still open; a null Content
                // gives null text.
                wrapper.Content = response.Content == null
                    ? null
                    : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            // Only 200 to 299 pass: 204 returns normally, while 304 or 404 throws.
            if ((int)wrapper.StatusCode < 200 || (int)wrapper.StatusCode > 299)
            {
                var ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'",
                    wrapper.StatusCode)) {Request = request, Response = wrapper};
                // A translator that returns null falls back to the HttpOperationException itself.
                throw translateException?.Invoke(ex) ?? ex;
            }

            // The request is not disposed here; it travels with the result, whose Dispose disposes
            // it, or with the exception.
            return new HttpOperationResponse {Request = request, Response = wrapper, Body = wrapper.Content};
        }

        /// <summary>
        /// As above, with the response text deserialized into T; an empty body gives default(T).
        /// </summary>
        public static async Task<HttpOperationResponse<T>> ExecuteRequestAsync<T>(this HttpClient httpClient, Uri url,
            HttpMethod method = null, object body = null, IOauth2AccessTokenProvider accessTokenProvider = null,
            IDictionary<string, string> headers = null, JsonSerializerSettings serializerSettings = null,
            Func<HttpOperationException, Exception> translateException = null)
        {
            var response = await httpClient.ExecuteRequestAsync(url, method, body, accessTokenProvider, headers,
                serializerSettings, translateException).ConfigureAwait(false);
            // Whitespace-only text such as "" or "  " is not parsed: a class T gets null, an int
            // gets 0.
            return new HttpOperationResponse<T>
            {
                Request = response.Request,
                Response = response.Response,
                Body = string.IsNullOrWhiteSpace(response.Body)
                    ? default(T)
                    : JsonConvert.DeserializeObject<T>(response.Body, serializerSettings)
            };
        }
    }
}
