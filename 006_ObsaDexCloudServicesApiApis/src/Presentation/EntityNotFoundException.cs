using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// Zero or more entities were not found
    /// </summary>
    public class EntityNotFoundException : PresentApiException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EntityNotFoundException" /> class.
        /// </summary>
        public EntityNotFoundException() { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EntityNotFoundException" /> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public EntityNotFoundException(string message)
            : base(message) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EntityNotFoundException" /> class with a specified error message and
        ///     a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public EntityNotFoundException(string message, Exception inner)
            : base(message, inner) { }
    }
}
