/*
 * Immutable query parameters for listing a user's groups. The id defaults to the literal "me", and
 * take and from default to null.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class GetUserGroupsRequest
    {
        public string ObsaDexId { get; private set; }

        public int? Take { get; private set; }

        public string From { get; private set; }

        public GetUserGroupsRequest(string obsaDexId = "me", int? take = null, string from = null)
        {
            ObsaDexId = obsaDexId;
            Take = take;
            From = from;
        }
    }
}
