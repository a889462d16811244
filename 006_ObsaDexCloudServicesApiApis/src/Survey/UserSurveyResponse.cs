using System;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Survey
{
	/// <summary>
	///     User survey response entity.
	/// </summary>
	public class UserSurveyResponse
	{
		/// <summary>
		/// Gets or sets answer text.
		/// </summary>
		public string AnswerText { get; set; }

		/// <summary>
		/// Gets or sets the question text.
		/// </summary>
		public string QuestionText { get; set; }

		/// <summary>
		/// Gets or sets the client id.
		/// </summary>
		public string ClientId { get; set; }

		/// <summary>
		/// Gets or sets ObsaDex id.
		/// </summary>
		public string ObsaDexId { get; set; }

		/// <summary>
		/// Gets or sets email address.
		/// </summary>
		public string Email { get; set; }

		/// <summary>
		/// Gets or sets language.
		/// </summary>
		public string Language { get; set; }

		/// <summary>
		/// Gets or sets the platform.
		/// </summary>
		public string Platform { get; set; }

		/// <summary>
		/// Gets or sets the product.
		/// </summary>
		public string Product { get; set; }

		/// <summary>
		/// Gets or sets download date.
		/// </summary>
		public DateTime DownloadDate { get; set; }

		/// <summary>
		/// Gets or sets download source.
		/// </summary>
		public string DownloadSource { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the user is opted in for email marketing.
		/// </summary>
		public bool IsUserOptedInForEmailMarketing { get; set; }
	}
}
