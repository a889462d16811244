/*
 * Defines a PresentApiException subtype with the standard constructors, so catching
 * PresentApiException also catches it.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class InvalidCredentialsException : PresentApiException
    {
        public InvalidCredentialsException() { }
        public InvalidCredentialsException(string message) : base(message) { }
        public InvalidCredentialsException(string message, Exception inner) : base(message, inner) { }
    }
}
