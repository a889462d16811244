/*
 * Fetches the instance information from one fixed endpoint. Unlike the other wrappers, it passes
 * no access token provider and no translator, and wraps any HttpOperationException itself.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.Microsoft.Rest;
using ObsaDex.CloudServices.Api.SystemExtensions;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class InstanceInformationApi : IInstanceInformationApi
    {
        private readonly HttpClient _httpClient;
        private readonly Uri _apiBaseUrl;

        public InstanceInformationApi(ApiConfig config, HttpClient httpClient)
        {
            _httpClient = httpClient;
            // No trailing slash is needed, because nothing is resolved beneath this URL.
            _apiBaseUrl = new Uri(new Uri(config.BaseUrl), "api/v1/instanceinformation");
        }

        public async Task<InstanceInformation> GetInstanceInformationAsync()
        {
            try
            {
                using (var response = await _httpClient.ExecuteRequestAsync<InstanceInformation>(_apiBaseUrl).ConfigureAwait(false))
                    return response.Body;
            }
            catch (HttpOperationException ex)
            {
                // Every HttpOperationException becomes a PresentApiException with the status and
                // content; other exception types pass through unchanged.
                throw new PresentApiException(string.Format("request failed. status code: {0} content: {1}", ex.Response.StatusCode, ex.Response.Content), ex);
            }
        }
    }
}
