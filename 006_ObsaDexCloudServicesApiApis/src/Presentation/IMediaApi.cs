/*
 * Handles media by hash: CreateAsync returns it with its hash, CompleteAsync sends a
 * CompleteMediaRequest, GetAsync reads it and DeleteAsync removes it.
 */
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public interface IMediaApi
    {
        Task<BaseMediaDto> CreateAsync(CreateMediaRequest createMediaRequest);

        Task<BaseMediaDto> GetAsync(string hash);

        Task CompleteAsync(string hash, CompleteMediaRequest completeMediaRequest);

        Task DeleteAsync(string hash);
    }
}
