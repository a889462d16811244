/*
 * Plain data object for one group member: id, user id, email and role.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class GroupMember
    {
        public string Id { get; set; }

        public string ObsaDexId { get; set; }

        public string EmailAddress { get; set; }

        public string Role { get; set; }
    }
}
