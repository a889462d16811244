using System;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	/// Thrown when the user tries to add a profile name that already exists
	/// </summary>
	public class ProfileAlreadyExistsException : Exception
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileAlreadyExistsException" /> class.
		/// </summary>
		public ProfileAlreadyExistsException() { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileAlreadyExistsException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ProfileAlreadyExistsException(string message)
			: base(message) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileAlreadyExistsException" /> class with a specified error message
		///     and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public ProfileAlreadyExistsException(string message, Exception inner)
			: base(message, inner) { }
	}
}
