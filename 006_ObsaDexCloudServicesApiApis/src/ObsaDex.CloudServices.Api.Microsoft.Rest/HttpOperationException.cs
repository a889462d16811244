using System;
using System.Net.Http;

namespace ObsaDex.CloudServices.Api.Microsoft.Rest
{
    /// <summary>
    /// A response whose status is outside 2xx, with the request and the response's status and text.
    /// </summary>
    public class HttpOperationException : Exception
    {
        public HttpOperationException()
        {
        }

        public HttpOperationException(string message) : base(message)
        {
        }

        public HttpOperationException(string message, Exception inner) : base(message, inner)
        {
        }

        public HttpRequestMessage Request { get; set; }
        public HttpResponseMessageWrapper Response { get; set; }
    }
}
