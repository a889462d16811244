using System;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	/// Use this exception to represent an error in the CAMERA Profile API
	/// </summary>
	public class ProfileApiException : Exception
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileApiException" /> class.
		/// </summary>
		public ProfileApiException() { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileApiException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ProfileApiException(string message)
			: base(message) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileApiException" /> class with a specified error message and a
		///     reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public ProfileApiException(string message, Exception inner)
			: base(message, inner) { }
	}
}
