/*
 * Thrown on HTTP 409 by AssetApi and by CollectionApi.CreateCollectionAsync. The originating
 * HttpOperationException is passed as the inner exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class ResourceAlreadyExistsException : Exception
    {
        public ResourceAlreadyExistsException()
        {
        }

        public ResourceAlreadyExistsException(string message) : base(message)
        {
        }

        public ResourceAlreadyExistsException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
