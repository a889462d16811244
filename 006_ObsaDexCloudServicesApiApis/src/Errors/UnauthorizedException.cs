/*
 * Signals an unauthorized outcome. AssetApi and CollectionApi throw it on HTTP 401, with the
 * response content as the message and the HttpOperationException as the inner exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Errors
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException()
        {
        }

        public UnauthorizedException(string message) : base(message)
        {
        }

        public UnauthorizedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
