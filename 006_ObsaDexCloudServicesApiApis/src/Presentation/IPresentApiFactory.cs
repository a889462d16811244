/*
 * Builds the user, media, group, folder and instance-information APIs; every one except instance
 * information takes the caller's access token provider.
 */
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public interface IPresentApiFactory
    {
        IUserApi CreateUserApi(IOauth2AccessTokenProvider accessTokenProvider);

        IMediaApi CreateMediaApi(IOauth2AccessTokenProvider accessTokenProvider);

        IInstanceInformationApi CreateInstanceInformationApi();

        IGroupApi CreateGroupApi(IOauth2AccessTokenProvider accessTokenProvider);

        IFolderApi CreateFolderApi(IOauth2AccessTokenProvider accessTokenProvider);
    }
}
