// Calls the cloud services through the factories, ProfileApi and SurveyApi as one user, and prints
// what came back. The group "team" and the survey "welcome" of product "recorder" are the server's
// sample data.
// Run: dotnet run --project 006_ObsaDexCloudServicesApiApis/example -- http://127.0.0.1:5080/ WL_00000000000000000001
using ObsaDex.CloudServices.Api;
using ObsaDex.CloudServices.Api.Apis.AssetService;
using ObsaDex.CloudServices.Api.Apis.Presentation;
using ObsaDex.CloudServices.Api.Apis.Presentation.Model;
using ObsaDex.CloudServices.Api.Apis.Profile;
using ObsaDex.CloudServices.Api.Apis.Survey;
using ObsaDex.CloudServices.Api.Models.AssetService;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

// Both the base URL and the ObsaDex ID are required; without them the program prints its usage and
// exits with 1.
if (args.Length < 2)
{
    Console.WriteLine("usage: CloudServicesExample <base URL> <ObsaDex ID>");
    return 1;
}

var config = new ApiConfig { BaseUrl = args[0].TrimEnd('/') + "/" };
var token = new BearerTokenProvider(args[1]);
var http = new HttpClient();
// The first six hex digits of a new GUID go into the names this run creates, so those names differ
// from run to run.
var run = Guid.NewGuid().ToString("N")[..6];
var guestEmail = $"guest{run}@example.com";

var present = new PresentApiFactory(config, http);
// The instance information call is the only one made without a token.
var info = await present.CreateInstanceInformationApi().GetInstanceInformationAsync();
Console.WriteLine($"instance: {info.InstanceDescription} (tenant {info.TenantId}, client {info.ClientId})");
var users = present.CreateUserApi(token);
Console.WriteLine($"provisioned {args[1]}: {await users.EnsureUserIsProvisionedByObsaDexIdAsync(args[1])}");
var guest = await users.EnsureUserIsProvisionedAsync(guestEmail, "Guest");
Console.WriteLine($"provisioned {guestEmail} as {guest.ObsaDexId}");
var me = await users.GetProfileAsync();
Console.WriteLine($"user profile: {me.ObsaDexId}, can create: {me.UserCanCreate}");

var folders = present.CreateFolderApi(token);
var folder = await folders.CreateFolderAsync("me", "Recordings " + run);
// Passing the new folder's hash as parent puts Drafts inside it, which the next print shows
// through draft.ParentFolder.
var draft = await folders.CreateFolderAsync("me", "Drafts", folder.Hash);
var root = await folders.GetRootFolderAsync("me");
Console.WriteLine($"root folder {root.Hash} holds: {string.Join(", ", root.SubFolders.Select(f => f.Name))}; {draft.Name} is in {draft.ParentFolder.Name}");

var mediaApi = present.CreateMediaApi(token);
var media = await mediaApi.CreateAsync(new CreateMediaRequest { Title = "Demo " + run, ParentFolderHash = folder.Hash, Privacy = MediaPrivacy.Unlisted });
// Completing sends a file ID built from the run tag; the media is then read again to print what
// the service stored.
await mediaApi.CompleteAsync(media.Hash, new CompleteMediaRequest { MediaFileId = "file-" + run });
media = await mediaApi.GetAsync(media.Hash);
Console.WriteLine($"media {media.Hash}: {media.Title}, {media.Privacy}, file {media.StorageFileId}, uploaded {media.UploadDateTime:u}");

var groups = present.CreateGroupApi(token);
// Adds the guest provisioned above to the sample group as a viewer, lists the members, then
// removes and deletes the media.
await groups.AddMemberToGroupAsync(guestEmail, "viewer", "team");
await groups.AddMediaToGroupAsync(media.Hash, "team");
Console.WriteLine("group team: " + string.Join(", ", (await groups.GetGroupMembersAsync("team")).Select(m => $"{m.EmailAddress} ({m.Role})")));
await groups.RemoveMediaFromGroupAsync(media.Hash, "team");
await mediaApi.DeleteAsync(media.Hash);
Console.WriteLine($"media {media.Hash} taken out of the group and deleted");

var assetFactory = new AssetApiFactory(config, http);
var collections = assetFactory.CreateCollectionApi(token);
var collection = "notes" + run;
await collections.CreateCollectionAsync(new CreateCollectionRequest { Name = collection, Title = "Notes", Description = "Example notes" });
Console.WriteLine("collections: " + string.Join(", ", (await collections.GetAllCollectionsAsync()).Select(c => c.Name)));
var assets = assetFactory.CreateAssetApi(token);
// The asset goes into the collection created above; its returned Key is used to read and delete
// it, and "hel" is passed as the name filter.
var asset = await assets.CreateAssetAsync(new CreateAssetRequest { CollectionName = collection, Name = "hello", Content = "Hello, world" });
Console.WriteLine($"asset {asset.Key}: {(await assets.GetAssetAsync(collection, asset.Key)).Content}; named like 'hel': {(await assets.GetAssetsInCollectionAsync(collection, "hel")).Count}");
await assets.DeleteAssetAsync(collection, asset.Key);
await collections.DeleteCollectionAsync(collection);
Console.WriteLine($"asset and collection {collection} deleted");

// ProfileApi takes the base URL as given on the command line, not the ApiConfig built from it.
var profiles = new ProfileApi(token, args[0], http);
var profile = new UserProfile(args[1], "example" + run);
profile.Data[UserProfile.DefaultKeys.DisplayName] = new ProfileItem("Example user");
// Stored as JSON array text with ProfileItemType.Array, and read back below as a list of strings
// through AsType.
profile.Data["tags"] = new ProfileItem("[\"demo\",\"local\"]", ProfileItemType.Array);
await profiles.CreateProfileAsync(profile);
// The second write goes through UpsertProfileAsync, since CreateProfileAsync would find the
// profile already there.
profile.Data[UserProfile.DefaultKeys.DisplayName] = new ProfileItem("Renamed user");
await profiles.UpsertProfileAsync(profile);
var read = await profiles.GetProfileAsync("me", profile.ProfileName);
Console.WriteLine($"profile {read.ProfileName} of {read.ObsaDexId}: {string.Join(", ", read.Data.Select(d => $"{d.Key}={d.Value.RawValue}"))}");
// GetProfilesAsync returns profiles keyed by name; asking only for the key tags, the result is
// indexed by this run's profile name.
var tags = (await profiles.GetProfilesAsync("me", keys: new[] { "tags" }))[profile.ProfileName].Data["tags"].AsType<List<string>>();
Console.WriteLine($"tags: {string.Join(", ", tags)}");
// Data = { ... } adds to the dictionary the constructor created instead of replacing it; the guest
// needs a default profile for the e-mail lookup below.
await profiles.CreateProfileAsync(new UserProfile(guest.ObsaDexId, UserProfile.DefaultProfileName) { Data = { [UserProfile.DefaultKeys.DisplayName] = new ProfileItem("Guest") } });
var byEmail = await profiles.GetProfileByEmailAsync(guestEmail, UserProfile.DefaultProfileName);
var both = await profiles.GetProfilesByObsaDexIdForMultipleUsersAsync(new[] { args[1], guest.ObsaDexId });
// Each user maps to a list of profiles, so the sum counts profiles across both users.
Console.WriteLine($"{guestEmail} is {byEmail.ObsaDexId}; profiles of both users: {both.Values.Sum(p => p.Count)}");
var many = await profiles.GetProfilesByEmailAddressForMultipleUsersAsync(new[] { guestEmail });
Console.WriteLine($"by e-mail: {string.Join(", ", many.Keys)}");
// The second delete of the same profile shows the result for one that no longer exists.
Console.WriteLine($"profile deleted: {await profiles.DeleteProfileAsync(profile)}, again: {await profiles.DeleteProfileAsync(profile)}");

var survey = await new SurveyApi(token, config, http).GetSurveyResponsesAsync("recorder", "me", "welcome");
Console.WriteLine($"survey {survey.SurveyId}: {survey.SurveyResponses.Count} response(s)");
foreach (var response in survey.SurveyResponses)
{
    Console.WriteLine($"  {response.QuestionText} {response.AnswerText}");
}

return 0;

/// <summary>
/// The service takes the user's ObsaDex ID as its bearer token.
/// </summary>
class BearerTokenProvider(string token) : IOauth2AccessTokenProvider
{
    /// <summary>
    /// Every request gets the same ID, as an already completed task, since no token exchange takes
    /// place.
    /// </summary>
    public Task<string> GetAccessTokenAsync() => Task.FromResult(token);
}
