using System.Threading.Tasks;

namespace ObsaDex.CloudServices.OAuthAccessTokenProvider
{
    /// <summary>
    /// Handed in by the caller; gives the OAuth 2 access token sent as the bearer token of each
    /// request.
    /// </summary>
    public interface IOauth2AccessTokenProvider
    {
        Task<string> GetAccessTokenAsync();
    }
}
