/*
 * Plain data object for a user profile with id, email, display name and a create flag.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class PresentProfile
    {
        public string ObsaDexId { get; set; }

        public string EmailAddress { get; set; }

        public string DisplayName { get; set; }

        public bool UserCanCreate { get; set; }
    }
}
