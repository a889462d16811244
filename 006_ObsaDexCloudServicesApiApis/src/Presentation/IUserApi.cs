/*
 * Provisions a user by ObsaDex ID or by e-mail with optional display name; GetProfileAsync takes
 * no user argument.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public interface IUserApi
    {
        Task<bool> EnsureUserIsProvisionedByObsaDexIdAsync(string obsaDexId);

        Task<ProvisionUserResponse> EnsureUserIsProvisionedAsync(string emailAddress, string displayName = null);

        Task<PresentProfile> GetProfileAsync();
    }
}
