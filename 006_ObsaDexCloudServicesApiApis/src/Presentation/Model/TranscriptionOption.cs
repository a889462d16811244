/*
 * Whether transcription is off or automatic; two values only.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public enum TranscriptionOption
    {
        None,
        Automatic
    }
}
