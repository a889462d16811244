/*
 * Defines an exception type that derives directly from Exception, not PresentApiException, with
 * the three usual constructors.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class GetPresentationException : Exception
    {
        public GetPresentationException() { }
        public GetPresentationException(string message) : base(message) { }
        public GetPresentationException(string message, Exception inner) : base(message, inner) { }
    }
}
