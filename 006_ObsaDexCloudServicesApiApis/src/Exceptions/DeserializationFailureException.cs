/*
 * Exception subclass with the usual three constructors and no extra state. A catch block can tell
 * it apart only by its type.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Exceptions
{
    public class DeserializationFailureException : Exception
    {
        public DeserializationFailureException()
        {
        }

        public DeserializationFailureException(string message) : base(message)
        {
        }

        public DeserializationFailureException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
