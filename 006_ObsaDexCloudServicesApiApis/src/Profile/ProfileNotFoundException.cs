using System;
using ObsaDex.CloudServices.Api.Apis.Upload;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	/// Thrown when a profile isn't found (e.g. trying to load, set, update, or delete one that doesn't exist for the user)
	/// </summary>
	public class ProfileNotFoundException : StorageApiException
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileNotFoundException" /> class.
		/// </summary>
		public ProfileNotFoundException() { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileNotFoundException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ProfileNotFoundException(string message)
			: base(message) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="ProfileNotFoundException" /> class with a specified error message and a
		///     reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public ProfileNotFoundException(string message, Exception inner)
			: base(message, inner) { }
	}
}
