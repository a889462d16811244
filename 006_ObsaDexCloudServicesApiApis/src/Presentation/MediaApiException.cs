using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// MediaApi throws this for a failed media call or an unexpected success status.
    /// </summary>
    public class MediaApiException : PresentApiException
    {
        public MediaApiException() { }

        public MediaApiException(string message) : base(message) { }

        public MediaApiException(string message, Exception inner) : base(message, inner) { }
    }
}
