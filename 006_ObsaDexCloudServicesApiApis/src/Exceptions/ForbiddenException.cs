/*
 * Exception subclass with the usual three constructors. The asset and collection clients send HTTP
 * 403 to UnexpectedServerResponseException, not here.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class ForbiddenException : Exception
    {
        public ForbiddenException()
        {
        }

        public ForbiddenException(string message) : base(message)
        {
        }

        public ForbiddenException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
