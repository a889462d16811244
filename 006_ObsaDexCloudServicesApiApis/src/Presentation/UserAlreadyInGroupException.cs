/*
 * Defines the exception GroupApi raises for a 409 response. It derives directly from Exception, so
 * PresentApiException handlers miss it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class UserAlreadyInGroupException : Exception
    {
        public UserAlreadyInGroupException() { }
        public UserAlreadyInGroupException(string message) : base(message) { }
        public UserAlreadyInGroupException(string message, Exception inner) : base(message, inner) { }
    }
}
