/*
 * Defines the exception UserApi raises for a 422 response. It derives from Exception rather than
 * PresentApiException and adds the protected constructor used when the runtime deserializes an
 * exception.
 */
using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class InvalidDataException : Exception
    {
        public InvalidDataException() { }

        public InvalidDataException(string message) : base(message) { }

        public InvalidDataException(string message, Exception innerException) : base(message, innerException) { }

        protected InvalidDataException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
