using System;
using System.Net.Http;

namespace ObsaDex.CloudServices.Api.Microsoft.Rest
{
    /// <summary>
    /// A successful response with its body deserialized. Disposing it disposes the request.
    /// </summary>
    public class HttpOperationResponse<T> : IDisposable
    {
        public HttpRequestMessage Request { get; set; }
        public HttpResponseMessageWrapper Response { get; set; }
        public T Body { get; set; }

        public void Dispose()
        {
            Request?.Dispose();
        }
    }

    /// <summary>
    /// A successful response whose body is kept as text.
    /// </summary>
    public class HttpOperationResponse : HttpOperationResponse<string>
    {
    }
}
