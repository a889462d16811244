using System.Collections.Generic;

namespace ObsaDex.CloudServices.Api.Apis.Survey
{
	/// <summary>
	///     User survey response entity.
	/// </summary>
	public class UserSurveyResponses
	{
		/// <summary>
		///     Gets or sets the survey id;
		/// </summary>
		public string SurveyId { get; set; }

		/// <summary>
		///     Gets or sets the list of survey responses.
		/// </summary>
		public List<UserSurveyResponse> SurveyResponses { get; set; }
	}
}
