/*
 * Reads instance information; its factory method needs no token provider.
 */
using System.Threading.Tasks;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public interface IInstanceInformationApi
    {
        Task<InstanceInformation> GetInstanceInformationAsync();
    }
}
