/*
 * Runs each client API once, end to end, against the in-memory server that ServiceFixture starts
 * once and shares with every test here through IClassFixture. Server state lives as long as the
 * fixture, so each test works under its own token and its own names (WL_users, WL_folders,
 * "listed", "docs", and so on) to keep the tests from seeing each other's data. Most tests can
 * pass only once per server start, because the server answers a repeated create with a conflict.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.CloudServices.Api.Apis.AssetService;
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
    /// Each job once through the API classes against the local cloud services.
    /// </summary>
    public class JobTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture _service;
        private readonly ApiConfig _config;
        /// <summary>
        /// One client per test instance, shared by every factory and API the test builds.
        /// </summary>
        private readonly HttpClient _http = new HttpClient();

        public JobTests(ServiceFixture service)
        {
            _service = service;
            _config = new ApiConfig { BaseUrl = service.BaseUrl };
        }

        /// <summary>
        /// A new factory is built on each access, with the same _config and _http.
        /// </summary>
        private PresentApiFactory Present => new PresentApiFactory(_config, _http);
        private AssetApiFactory Assets => new AssetApiFactory(_config, _http);

        [Fact]
        public async Task InstanceInformationIsReadWithoutToken()
        {
            // No token is passed: instance information is the only route the server's middleware
            // serves without a bearer token. The expected values come from sample-data.json.
            var info = await Present.CreateInstanceInformationApi().GetInstanceInformationAsync();
            Assert.Equal(("local-tenant", "local-client"), (info.TenantId, info.ClientId));
        }

        [Fact]
        public async Task UsersAreProvisionedAndReadTheirProfile()
        {
            var users = Present.CreateUserApi(new Token("WL_users"));
            Assert.True(await users.EnsureUserIsProvisionedByObsaDexIdAsync("WL_users"));
            // The server finds users by e-mail without regard to case. When there is no match, it
            // makes a new ID of "WL_" followed by 20 digits.
            var byEmail = await users.EnsureUserIsProvisionedAsync("users@example.com", "User");
            Assert.StartsWith("WL_", byEmail.ObsaDexId);
            // The second call finds the user made on the line above, so the ID must match even
            // though no display name is given.
            Assert.Equal(byEmail.ObsaDexId, (await users.EnsureUserIsProvisionedAsync("users@example.com")).ObsaDexId);
            // The server reads the profile as "me", which it resolves to the token WL_users. This
            // works only because that user was provisioned above; otherwise the server answers
            // 404.
            Assert.Equal("WL_users", (await users.GetProfileAsync()).ObsaDexId);
        }

        [Fact]
        public async Task FoldersAreCreatedUnderRootOrParent()
        {
            var folders = Present.CreateFolderApi(new Token("WL_folders"));
            // With no parent hash, the folder goes under the owner's root, which the server makes
            // the first time it is needed.
            var top = await folders.CreateFolderAsync("me", "top");
            var sub = await folders.CreateFolderAsync("me", "sub", top.Hash);
            var root = await folders.GetRootFolderAsync("WL_folders");
            Assert.Equal(root.Hash, top.ParentFolder.Hash);
            // "sub" sits under "top", not under the root, so the root has exactly one subfolder.
            Assert.Equal("top", Assert.Single(root.SubFolders).Name);
            Assert.Equal(("sub", top.Hash), (sub.Name, sub.ParentFolder.Hash));
            // A copy with the same lists in new instances equals the root and finds it in a set.
            var copy = new FolderDto(root) { SubFolders = root.SubFolders.ToList(), Media = root.Media.ToList() };
            Assert.Equal(1, copy.SubFolderCount);
            Assert.Contains(copy, new HashSet<FolderDto> { root });
        }

        [Fact]
        public async Task MediaIsCreatedCompletedAndDeleted()
        {
            var media = Present.CreateMediaApi(new Token("WL_media"));
            var created = await media.CreateAsync(new CreateMediaRequest { Title = "clip", Privacy = MediaPrivacy.Public });
            // Completing the media sets its storage file ID and stamps UploadDateTime, which stays
            // null until this call.
            await media.CompleteAsync(created.Hash, new CompleteMediaRequest { MediaFileId = "file1" });
            var read = await media.GetAsync(created.Hash);
            Assert.Equal(("clip", MediaPrivacy.Public, "file1"), (read.Title, read.Privacy, read.StorageFileId));
            Assert.NotNull(read.UploadDateTime);
            await media.DeleteAsync(created.Hash);
            // The second delete reaches media the server has already removed, so the server
            // answers 404. The test expects this call to finish without throwing.
            await media.DeleteAsync(created.Hash);
            await Assert.ThrowsAsync<MediaNotFoundException>(() => media.GetAsync(created.Hash));
        }

        [Fact]
        public async Task GroupMembersAndVideosAreManaged()
        {
            var token = new Token("WL_groups");
            var groups = Present.CreateGroupApi(token);
            // The media is made under the same token first because the server rejects an unknown
            // hash with 422 when it is added to a group.
            var hash = (await Present.CreateMediaApi(token).CreateAsync(new CreateMediaRequest { Title = "g" })).Hash;
            // Group "team" must already exist in the seed data. Adding the same e-mail again would
            // get a 409 conflict.
            await groups.AddMemberToGroupAsync("member@example.com", "viewer", "team");
            var members = await groups.GetGroupMembersAsync("team");
            Assert.Contains(members, m => m.EmailAddress == "owner@example.com");
            Assert.Contains(members, m => m.EmailAddress == "member@example.com" && m.Role == "viewer");
            // Adding a video first removes any earlier entry for that hash, so the group never
            // lists a video twice.
            await groups.AddMediaToGroupAsync(hash, "team");
            await groups.RemoveMediaFromGroupAsync(hash, "team");
        }

        [Fact]
        public async Task CollectionsAreCreatedListedAndDeleted()
        {
            var collections = Assets.CreateCollectionApi(new Token("WL_collections"));
            await collections.CreateCollectionAsync(new CreateCollectionRequest { Name = "listed", Title = "T", Description = "D" });
            Assert.Contains(await collections.GetAllCollectionsAsync(), c => c.Name == "listed" && c.Title == "T");
            // Deleting a collection also drops every asset the server holds in it.
            await collections.DeleteCollectionAsync("listed");
            Assert.DoesNotContain(await collections.GetAllCollectionsAsync(), c => c.Name == "listed");
        }

        [Fact]
        public async Task AssetsAreCreatedReadFilteredAndDeleted()
        {
            var token = new Token("WL_assets");
            // The collection must exist first; the server answers 404 to an asset in an unknown
            // collection.
            await Assets.CreateCollectionApi(token).CreateCollectionAsync(new CreateCollectionRequest { Name = "docs", Title = "T", Description = "D" });
            var assets = Assets.CreateAssetApi(token);
            // The server gives the asset a random 16-character key, which the later calls must
            // use.
            var readme = await assets.CreateAssetAsync(new CreateAssetRequest { CollectionName = "docs", Name = "readme", Content = "hi" });
            await assets.CreateAssetAsync(new CreateAssetRequest { CollectionName = "docs", Name = "other", Content = "x" });
            Assert.Equal("hi", (await assets.GetAssetAsync("docs", readme.Key)).Content);
            // The filter is a substring match that ignores case: "read" matches "readme" but not
            // "other".
            Assert.Equal("readme", Assert.Single(await assets.GetAssetsInCollectionAsync("docs", "read")).Name);
            await assets.CreateAssetAsync(new CreateAssetRequest { CollectionName = "docs", Name = "r&d+q#1", Content = "x" });
            // "&", "+" and "#" mean something in a query string. A single exact match shows the
            // name reached the server unchanged.
            Assert.Equal("r&d+q#1", Assert.Single(await assets.GetAssetsInCollectionAsync("docs", "r&d+q#1")).Name);
            // None of the three names contains a space, so getting all 3 back means the blank
            // filter was not matched as a space.
            Assert.Equal(3, (await assets.GetAssetsInCollectionAsync("docs", " ")).Count);
            await assets.DeleteAssetAsync("docs", readme.Key);
            // Once the asset is deleted, the server answers 404, which the test expects as
            // ResourceDoesNotExistException.
            await Assert.ThrowsAsync<ResourceDoesNotExistException>(() => assets.GetAssetAsync("docs", readme.Key));
        }

        [Fact]
        public async Task ProfilesAreCreatedMergedQueriedAndDeleted()
        {
            // Provisioning by e-mail returns a new generated ID. The ProfileApi below uses that ID
            // as its token, so "me" resolves to it.
            var id = (await Present.CreateUserApi(new Token("WL_admin")).EnsureUserIsProvisionedAsync("profiles@example.com")).ObsaDexId;
            var profiles = new ProfileApi(new Token(id), _service.BaseUrl, _http);
            await profiles.CreateProfileAsync(new UserProfile(id, "work")
            {
                Data = { ["name"] = new ProfileItem("Ann"), ["tags"] = new ProfileItem("[\"a\",\"b\"]", ProfileItemType.Array) }
            });
            // The upsert merges item by item: "name" becomes Bea and "tags" from the create stays.
            await profiles.UpsertProfileAsync(new UserProfile(id, "work") { Data = { ["name"] = new ProfileItem("Bea") } });

            var read = await profiles.GetProfileAsync("me", "work");
            Assert.Equal((id, "Bea"), (read.ObsaDexId, read.Data["name"].RawValue));
            Assert.Equal(new[] { "a", "b" }, read.Data["tags"].AsType<List<string>>());
            // Asking only for the key "tags" leaves that profile with no other items, not even
            // "name".
            var tagsOnly = (await profiles.GetProfilesAsync("me", new[] { "work" }, new[] { "tags" }))["work"];
            Assert.Equal(new[] { "tags" }, tagsOnly.Data.Keys.ToArray());
            Assert.Equal("Bea", (await profiles.GetProfileByEmailAsync("profiles@example.com", "work")).Data["name"].RawValue);
            Assert.Equal("work", Assert.Single((await profiles.GetProfilesByObsaDexIdForMultipleUsersAsync(new[] { id }))[id]).ProfileName);

            Assert.True(await profiles.DeleteProfileAsync(read));
            // The profile was deleted on the line above, so the server answers 404 and the call
            // returns false.
            Assert.False(await profiles.DeleteProfileAsync(id, "work"));
            // An upsert on a missing profile creates it from the given items.
            await profiles.UpsertProfileAsync(new UserProfile(id, "work") { Data = { ["name"] = new ProfileItem("Cid") } });
            Assert.Equal("Cid", (await profiles.GetProfileAsync(id, "work")).Data["name"].RawValue);
            // For an ID with neither a user nor profiles, the server returns an empty JSON array.
            // The test expects the client to raise ProfileNotFoundException.
            await Assert.ThrowsAsync<ProfileNotFoundException>(() => profiles.GetProfilesAsync("WL_99999999999999999999"));
        }

        [Fact]
        public async Task SurveyResponsesAreReadAndNoneGiveAnEmptyList()
        {
            // Survey responses for this ID, for survey "welcome" and product "recorder", must be
            // in the seed data.
            var survey = new SurveyApi(new Token("WL_00000000000000000001"), _config, _http);
            var welcome = await survey.GetSurveyResponsesAsync("recorder", "me", "welcome");
            Assert.Equal("A colleague", Assert.Single(welcome.SurveyResponses).AnswerText);
            // With no matching responses, the server answers 404. The test expects an empty result
            // that still carries the survey ID, not an exception.
            var none = await survey.GetSurveyResponsesAsync("recorder", "me", "other");
            Assert.Equal(("other", 0), (none.SurveyId, none.SurveyResponses.Count));
        }
    }
}
