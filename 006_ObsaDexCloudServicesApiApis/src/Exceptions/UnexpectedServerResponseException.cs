using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    /// <summary>
    /// AssetApi and CollectionApi throw this for a status they do not map, with the response
    /// body as the message.
    /// </summary>
    public class UnexpectedServerResponseException : Exception
    {
        public UnexpectedServerResponseException()
        {
        }

        public UnexpectedServerResponseException(string message) : base(message)
        {
        }

        public UnexpectedServerResponseException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
