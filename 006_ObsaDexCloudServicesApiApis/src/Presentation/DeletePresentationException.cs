using System;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    /// <summary>
    /// Thrown when an error occurs preventing the deletion of a presentation (but for something other
    /// than that presentation not existing).
    /// </summary>
    public class DeletePresentationException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DeletePresentationException" /> class.
        /// </summary>
        public DeletePresentationException() { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeletePresentationException" /> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DeletePresentationException(string message)
            : base(message) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DeletePresentationException" /> class with a specified error message and a
        ///     reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public DeletePresentationException(string message, Exception inner)
            : base(message, inner) { }
    }
}
