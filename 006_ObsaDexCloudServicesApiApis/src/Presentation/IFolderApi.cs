/*
 * Creates a user's folder, optionally under a parent folder's hash, and reads the user's root
 * folder.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public interface IFolderApi
    {
        Task<FolderDto> CreateFolderAsync(string obsaDexId, string name, string parentFolderHash = null);

        Task<FolderDto> GetRootFolderAsync(string obsaDexId);
    }
}
