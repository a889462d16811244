using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// MediaApi throws this for 404; DeleteAsync ignores it.
    /// </summary>
    public class MediaNotFoundException : MediaApiException
    {
        public MediaNotFoundException() { }

        public MediaNotFoundException(string message) : base(message) { }

        public MediaNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
