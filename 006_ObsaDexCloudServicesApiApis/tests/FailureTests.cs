/*
 * Runs each API against a stub HTTP handler that answers every request with one chosen status and
 * the body "{}", so no network is used. Named calls in one table are reused by two theories: one
 * pairs a call and a status with the exact exception type expected, the other expects
 * ArgumentException and checks that the handler was never reached. Every call builds fresh APIs
 * over a fresh handler, so request counts start at zero.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.AssetService;
using ObsaDex.CloudServices.Api.Apis.Errors;
using ObsaDex.CloudServices.Api.Apis.Exceptions;
using ObsaDex.CloudServices.Api.Apis.Presentation;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.Apis.Profile;
using ObsaDex.CloudServices.Api.Apis.Survey;
using ObsaDex.CloudServices.Api.Models.AssetService;
using Xunit;

namespace ObsaDex.CloudServices.Api.Apis.Tests
{
    /// <summary>
    /// How each API maps a failing status to its exceptions, and the arguments it refuses before
    /// sending anything.
    /// </summary>
    public class FailureTests
    {
        /// <summary>
        /// Answers every request with one status and "{}".
        /// </summary>
        private sealed class Answer(HttpStatusCode status) : HttpMessageHandler
        {
            /// <summary>
            /// Counts the requests that reach this handler; the argument theory expects zero.
            /// </summary>
            public int Requests;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests++;
                // Every status, failing or not, comes with the same "{}" body, so the outcome
                // depends only on how each API treats the status code.
                return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent("{}") });
            }
        }

        /// <summary>
        /// Bundles the API objects so each table entry can pick the one it calls.
        /// </summary>
        private sealed record Apis(IAssetApi Asset, ICollectionApi Collection, IPresentApiFactory Present, IProfileApi Profile, ISurveyApi Survey);

        /// <summary>
        /// One token provider shared by all APIs; the stub handler never reads the header it
        /// produces.
        /// </summary>
        private static readonly Token Me = new Token("WL_1");

        /// <summary>
        /// Keys are what the InlineData rows name. Entries without a colon make a valid request
        /// whose outcome the status decides; entries named "call: reason" pass a blank, null,
        /// empty, upper-case or missing argument that the tests expect to be refused.
        /// </summary>
        private static readonly Dictionary<string, Func<Apis, Task>> Calls = new Dictionary<string, Func<Apis, Task>>
        {
            ["asset"] = a => a.Asset.GetAssetAsync("c", "k"),
            ["collections"] = a => a.Collection.GetAllCollectionsAsync(),
            ["create collection"] = a => a.Collection.CreateCollectionAsync(new CreateCollectionRequest { Name = "c", Title = "t", Description = "d" }),
            ["delete collection"] = a => a.Collection.DeleteCollectionAsync("c"),
            ["user"] = a => a.Present.CreateUserApi(Me).GetProfileAsync(),
            ["folder"] = a => a.Present.CreateFolderApi(Me).GetRootFolderAsync("me"),
            ["group"] = a => a.Present.CreateGroupApi(Me).GetGroupMembersAsync("team"),
            ["media"] = a => a.Present.CreateMediaApi(Me).GetAsync("h"),
            ["create media"] = a => a.Present.CreateMediaApi(Me).CreateAsync(new CreateMediaRequest()),
            ["instance"] = a => a.Present.CreateInstanceInformationApi().GetInstanceInformationAsync(),
            ["profile"] = a => a.Profile.GetProfileAsync("me", "default"),
            ["survey"] = a => a.Survey.GetSurveyResponsesAsync("p", "me", "s"),

            ["asset: blank collection"] = a => a.Asset.GetAssetAsync(" ", "k"),
            ["asset: no key"] = a => a.Asset.GetAssetAsync("c", ""),
            ["assets: no collection"] = a => a.Asset.GetAssetsInCollectionAsync(null),
            ["create asset: upper case"] = a => a.Asset.CreateAssetAsync(new CreateAssetRequest { CollectionName = "Docs", Name = "n", Content = "x" }),
            ["create asset: no name"] = a => a.Asset.CreateAssetAsync(new CreateAssetRequest { CollectionName = "docs", Content = "x" }),
            ["create asset: no content"] = a => a.Asset.CreateAssetAsync(new CreateAssetRequest { CollectionName = "docs", Name = "n" }),
            ["delete asset: no key"] = a => a.Asset.DeleteAssetAsync("docs", null),
            ["create collection: upper case"] = a => a.Collection.CreateCollectionAsync(new CreateCollectionRequest { Name = "Docs", Title = "t", Description = "d" }),
            ["create collection: no title"] = a => a.Collection.CreateCollectionAsync(new CreateCollectionRequest { Name = "docs", Description = "d" }),
            ["create collection: no description"] = a => a.Collection.CreateCollectionAsync(new CreateCollectionRequest { Name = "docs", Title = "t" }),
            ["delete collection: blank"] = a => a.Collection.DeleteCollectionAsync(" "),
            ["profile: no id"] = a => a.Profile.GetProfileAsync("", "default"),
            ["profile: no name"] = a => a.Profile.GetProfileAsync("me", " "),
            ["profile by email: no address"] = a => a.Profile.GetProfileByEmailAsync(null, "default"),
            ["profiles: no id"] = a => a.Profile.GetProfilesAsync(" "),
            ["profiles of users: no ids"] = a => a.Profile.GetProfilesByObsaDexIdForMultipleUsersAsync(new string[0]),
            ["profiles of users: no addresses"] = a => a.Profile.GetProfilesByEmailAddressForMultipleUsersAsync(null),
            ["survey: no product"] = a => a.Survey.GetSurveyResponsesAsync("", "me", "s"),
            ["survey: no user"] = a => a.Survey.GetSurveyResponsesAsync("p", " ", "s"),
            ["survey: no survey"] = a => a.Survey.GetSurveyResponsesAsync("p", "me", null)
        };

        /// <summary>
        /// Builds every API over one HttpClient that wraps the given handler, so all traffic lands
        /// in the stub.
        /// </summary>
        private static async Task<Exception> RunAsync(string call, Answer answer)
        {
            var http = new HttpClient(answer);
            // The host under .invalid never resolves, but the handler answers before any lookup,
            // so the URL only needs to be well formed.
            var config = new ApiConfig { BaseUrl = "http://service.invalid/" };
            var assets = new AssetApiFactory(config, http);
            // ProfileApi takes the base URL string, the others take the config.
            var apis = new Apis(assets.CreateAssetApi(Me), assets.CreateCollectionApi(Me), new PresentApiFactory(config, http),
                new ProfileApi(Me, config.BaseUrl, http), new SurveyApi(Me, config, http));
            // Record.ExceptionAsync gives null when the call succeeds, which then fails the type
            // assertion.
            return await Record.ExceptionAsync(() => Calls[call](apis));
        }

        /// <summary>
        /// Each row names a call, the status to answer and the expected exception type.
        /// Assert.IsType wants the exact type, so a subclass fails: the 403 on "user" must surface
        /// as PresentApiException itself, not a more specific one. A status is not mapped the same
        /// way everywhere: 401 on "asset" gives UnauthorizedException but on "collections"
        /// UnexpectedServerResponseException. Even success codes can fail: "media" answered with
        /// 201 and "create media" with 200 are expected to throw MediaApiException.
        /// </summary>
        [Theory]
        [InlineData("asset", 401, typeof(UnauthorizedException))]
        [InlineData("asset", 404, typeof(ResourceDoesNotExistException))]
        [InlineData("asset", 409, typeof(ResourceAlreadyExistsException))]
        [InlineData("asset", 403, typeof(UnexpectedServerResponseException))]
        [InlineData("collections", 404, typeof(ResourceDoesNotExistException))]
        [InlineData("collections", 401, typeof(UnexpectedServerResponseException))]
        [InlineData("create collection", 401, typeof(UnauthorizedException))]
        [InlineData("create collection", 409, typeof(ResourceAlreadyExistsException))]
        [InlineData("create collection", 500, typeof(UnexpectedServerResponseException))]
        [InlineData("delete collection", 401, typeof(UnauthorizedException))]
        [InlineData("delete collection", 404, typeof(ResourceDoesNotExistException))]
        [InlineData("delete collection", 409, typeof(UnexpectedServerResponseException))]
        [InlineData("user", 401, typeof(UnauthorizedUserException))]
        [InlineData("user", 400, typeof(EntityNotFoundException))]
        [InlineData("user", 422, typeof(InvalidDataException))]
        [InlineData("user", 403, typeof(PresentApiException))]
        [InlineData("folder", 403, typeof(UnauthorizedUserException))]
        [InlineData("folder", 404, typeof(EntityNotFoundException))]
        [InlineData("folder", 500, typeof(PresentApiException))]
        [InlineData("group", 409, typeof(UserAlreadyInGroupException))]
        [InlineData("group", 401, typeof(UnauthorizedUserException))]
        [InlineData("group", 400, typeof(EntityNotFoundException))]
        [InlineData("group", 422, typeof(ArgumentException))]
        [InlineData("group", 500, typeof(PresentApiException))]
        [InlineData("media", 404, typeof(MediaNotFoundException))]
        [InlineData("media", 500, typeof(MediaApiException))]
        [InlineData("media", 201, typeof(MediaApiException))]
        [InlineData("create media", 200, typeof(MediaApiException))]
        [InlineData("instance", 503, typeof(PresentApiException))]
        [InlineData("profile", 401, typeof(UnauthorizedException))]
        [InlineData("profile", 409, typeof(ProfileAlreadyExistsException))]
        [InlineData("profile", 404, typeof(ProfileNotFoundException))]
        [InlineData("profile", 403, typeof(ProfileApiException))]
        [InlineData("survey", 401, typeof(UnauthorizedException))]
        [InlineData("survey", 400, typeof(SurveyApiException))]
        public async Task StatusesMapToExceptions(string call, int status, Type expected)
        {
            // Casting the int from the row to HttpStatusCode lets one theory cover any status
            // number.
            Assert.IsType(expected, await RunAsync(call, new Answer((HttpStatusCode)status)));
        }

        /// <summary>
        /// Each row names a table entry with a bad argument; every one must throw exactly
        /// ArgumentException, so a derived type such as ArgumentNullException would fail the row.
        /// </summary>
        [Theory]
        [InlineData("asset: blank collection")]
        [InlineData("asset: no key")]
        [InlineData("assets: no collection")]
        [InlineData("create asset: upper case")]
        [InlineData("create asset: no name")]
        [InlineData("create asset: no content")]
        [InlineData("delete asset: no key")]
        [InlineData("create collection: upper case")]
        [InlineData("create collection: no title")]
        [InlineData("create collection: no description")]
        [InlineData("delete collection: blank")]
        [InlineData("profile: no id")]
        [InlineData("profile: no name")]
        [InlineData("profile by email: no address")]
        [InlineData("profiles: no id")]
        [InlineData("profiles of users: no ids")]
        [InlineData("profiles of users: no addresses")]
        [InlineData("survey: no product")]
        [InlineData("survey: no user")]
        [InlineData("survey: no survey")]
        public async Task BadArgumentsAreRefusedBeforeSending(string call)
        {
            // The request count is checked as well as the type, since an ArgumentException alone
            // does not show when it was thrown; zero requests shows nothing was sent.
            var answer = new Answer(HttpStatusCode.OK);
            Assert.IsType<ArgumentException>(await RunAsync(call, answer));
            Assert.Equal(0, answer.Requests);
        }
    }
}
