/*
 * Defines the base exception for failed service calls; several of the library's more specific
 * exceptions derive from it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class PresentApiException : Exception
    {
        public PresentApiException() { }

        public PresentApiException(string message) : base(message) { }

        public PresentApiException(string message, Exception inner) : base(message, inner) { }
    }
}
