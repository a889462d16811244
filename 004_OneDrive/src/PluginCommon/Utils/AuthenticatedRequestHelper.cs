using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace PluginCommon.Utils
{
    /// <summary>
    /// Sends requests with the signed-in user's bearer token. Each answers the response text, or
    /// null when the request fails.
    /// </summary>
    public sealed class AuthenticatedRequestHelper
    {
        private readonly HttpClient _httpClient;
        private readonly string _accessToken;

        public AuthenticatedRequestHelper(HttpClient httpClient, string accessToken)
        {
            _httpClient = httpClient;
            _accessToken = accessToken;
        }

        public Task<string> SendGetRequestAsync(string url)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Get, url), true);
        }

        public Task<string> SendPostRequestAsync(string url, HttpContent content)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = content }, true);
        }

        /// <summary>
        /// Sends bytes from to to (inclusive) of a file of total bytes to an upload session. The
        /// session's URL carries its own authorization and refuses a bearer token.
        /// </summary>
        public Task<string> SendPutRequestAsync(string url, byte[] data, long from, long to, long total)
        {
            var content = new ByteArrayContent(data);
            content.Headers.ContentRange = new ContentRangeHeaderValue(from, to, total);
            return SendAsync(new HttpRequestMessage(HttpMethod.Put, url) { Content = content }, false);
        }

        /// <summary>
        /// Deletes an upload session, whose URL carries its own authorization.
        /// </summary>
        public Task<string> SendDeleteRequestAsync(string url)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Delete, url), false);
        }

        /// <summary>
        /// Saves the response to url in filePath, reporting the percentage done. A failed or
        /// cancelled download leaves no file and answers false.
        /// </summary>
        public async Task<bool> DownloadFileAsync(string url, string filePath, Action<int> reportProgress, CancellationToken cancelToken)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            try
            {
                using (request)
                using (var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancelToken))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return false;
                    }
                    var length = response.Content.Headers.ContentLength ?? 0;
                    using (var source = await response.Content.ReadAsStreamAsync(cancelToken))
                    using (var target = File.Create(filePath))
                    {
                        var buffer = new byte[81920];
                        long totalRead = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancelToken)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read, cancelToken);
                            totalRead += read;
                            if (length > 0)
                            {
                                reportProgress((int)(totalRead * 100 / length));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is OperationCanceledException)
            {
                File.Delete(filePath);
                return false;
            }
        }

        private async Task<string> SendAsync(HttpRequestMessage request, bool authorize)
        {
            if (authorize)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            }
            try
            {
                using (request)
                using (var response = await _httpClient.SendAsync(request))
                {
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                return null;
            }
        }
    }
}
