using System;

namespace ObsaDex.CloudServices.Api.Apis.Survey
{
	/// <summary>
	/// Use this exception to represent an error in the CAMERA API
	/// </summary>
	public class SurveyApiException : Exception
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="SurveyApiException" /> class.
		/// </summary>
		public SurveyApiException() { }

		/// <summary>
		///     Initializes a new instance of the <see cref="SurveyApiException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public SurveyApiException(string message)
			: base(message) { }

		/// <summary>
		///     Initializes a new instance of the <see cref="SurveyApiException" /> class with a specified error message and a
		///     reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public SurveyApiException(string message, Exception inner)
			: base(message, inner) { }
	}
}
