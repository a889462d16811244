using System.Net;

namespace ObsaDex.CloudServices.Api.Microsoft.Rest
{
    /// <summary>
    /// The status and text of a response, kept after the response itself is disposed.
    /// </summary>
    public class HttpResponseMessageWrapper
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Content { get; set; }
    }
}
