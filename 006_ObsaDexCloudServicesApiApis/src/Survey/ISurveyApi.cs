using System.Threading.Tasks;

namespace ObsaDex.CloudServices.Api.Apis.Survey
{
	/// <summary>
	///     CAMERA API
	/// </summary>
	public interface ISurveyApi
	{
		/// <summary>
		///     Reads a user's responses to a survey for a product; none gives an empty list.
		/// </summary>
		Task<UserSurveyResponses> GetSurveyResponsesAsync(string product, string obsaDexId, string surveyId);
	}
}
