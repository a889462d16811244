/*
 * Visibility of a media item, set in CreateMediaRequest.Privacy.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public enum MediaPrivacy
    {
        Private,
        Unlisted,
        Public
    }
}
