/*
 * Thrown on HTTP 404 by the asset and collection clients, with the response content as the message
 * and the original exception as the inner one.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class ResourceDoesNotExistException : Exception
    {
        public ResourceDoesNotExistException()
        {
        }

        public ResourceDoesNotExistException(string message) : base(message)
        {
        }

        public ResourceDoesNotExistException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
