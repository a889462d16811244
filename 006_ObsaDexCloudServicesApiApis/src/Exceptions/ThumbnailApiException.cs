/*
 * Exception subclass with the usual empty, message, and message-plus-inner constructors. It adds
 * nothing beyond its type.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class ThumbnailApiException : Exception
    {
        public ThumbnailApiException()
        {
        }

        public ThumbnailApiException(string message) : base(message)
        {
        }

        public ThumbnailApiException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
