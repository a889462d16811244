/*
 * Exception subclass with the usual empty, message, and message-plus-inner constructors. It adds
 * no fields, so callers can tell it apart only by its type.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Errors
{
    public class UpdateAuthCredentialsException : Exception
    {
        public UpdateAuthCredentialsException()
        {
        }

        public UpdateAuthCredentialsException(string message) : base(message)
        {
        }

        public UpdateAuthCredentialsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
