namespace ObsaDex.CloudServices.Api.Apis.Profile
{
	/// <summary>
	/// How a ProfileItem keeps its value: plain text, or a JSON array of strings.
	/// </summary>
	public enum ProfileItemType
	{
		String,
		Array
	}
}
