/*
 * Builds the asset and collection APIs, each bound to the caller's access token provider.
 */
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.AssetService
{
    public interface IAssetApiFactory
    {
        IAssetApi CreateAssetApi(IOauth2AccessTokenProvider accessTokenProvider);

        ICollectionApi CreateCollectionApi(IOauth2AccessTokenProvider accessTokenProvider);
    }
}
