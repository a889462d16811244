/*
 * Gives the API text for a transcription option as the enum member's name. An undefined numeric
 * value comes back as its number in text.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public static class TranscriptionOptionExtensions
    {
        public static string GetApiStringValue(this TranscriptionOption transcriptionOption)
        {
            return transcriptionOption.ToString();
        }
    }
}
