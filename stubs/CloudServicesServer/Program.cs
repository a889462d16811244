// Stands in for the cloud services that ObsaDex.CloudServices.Api.Apis calls (assets and collections,
// users, instance information, folders, groups, media, profiles, survey responses): exactly the routes
// those clients use, with their status codes, data kept in memory. What no call creates (instance
// information, whether users can create, groups with their members, survey responses) is read at
// start from the JSON file named on the command line. The bearer token is the caller's ObsaDex ID; "me" in a route means it.
// Start (dotnet run starts it in this folder): dotnet run --project stubs/CloudServicesServer -- --urls http://127.0.0.1:5080 sample-data.json
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;

var app = WebApplication.CreateBuilder(args).Build();
var seedPath = args.FirstOrDefault(a => a.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
var seed = seedPath == null ? new Seed() : JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
var groups = seed.Groups.ToDictionary(g => g.Id);
var collections = new Dictionary<string, Collection>();
var assets = new Dictionary<string, Dictionary<string, Asset>>();
var users = new Dictionary<string, User>();
var folders = new Dictionary<string, Folder>();
var roots = new Dictionary<string, string>();
var media = new Dictionary<string, Media>();
var profiles = new Dictionary<string, Dictionary<string, Dictionary<string, JsonNode?>>>();
var gate = new SemaphoreSlim(1);

// Every route but instance information needs a bearer token; requests are served one at a time.
app.Use(async (context, next) =>
{
    var header = context.Request.Headers.Authorization.ToString();
    var token = header.StartsWith("Bearer ") ? header[7..].Trim() : "";
    if (token == "" && !context.Request.Path.StartsWithSegments("/api/v1/instanceinformation"))
    {
        context.Response.StatusCode = 401;
        await context.Response.WriteAsync("a bearer token is needed");
        return;
    }
    context.Items["me"] = token;
    await gate.WaitAsync();
    try { await next(); } finally { gate.Release(); }
});

string Id(HttpContext context, string id) => id.Equals("me", StringComparison.OrdinalIgnoreCase) ? (string)context.Items["me"]! : id;
string NewKey() => Guid.NewGuid().ToString("N")[..16];
User UserOf(string id) => users.GetValueOrDefault(id) ?? new User(id, null, null, null);
User? UserByEmail(string email) => users.Values.FirstOrDefault(u => string.Equals(u.EmailAddress, email, StringComparison.OrdinalIgnoreCase));

// api/v2: collections and the assets in them
app.MapGet("/api/v2/collections", () => collections.Values.ToList());
app.MapPost("/api/v2/collections", (Collection request) =>
{
    if (collections.ContainsKey(request.Name)) return Results.Conflict($"collection {request.Name} exists");
    collections[request.Name] = request;
    assets[request.Name] = new();
    return Results.Created($"/api/v2/collections/{request.Name}", request);
});
app.MapDelete("/api/v2/collections/{name}", (string name) =>
    collections.Remove(name) && assets.Remove(name) ? Results.NoContent() : Results.NotFound($"no collection {name}"));
app.MapPost("/api/v2/assets", (Asset request) =>
{
    if (!assets.TryGetValue(request.CollectionName, out var items)) return Results.NotFound($"no collection {request.CollectionName}");
    if (items.Values.Any(a => a.Name == request.Name)) return Results.Conflict($"asset {request.Name} exists");
    var asset = request with { Key = NewKey() };
    items[asset.Key] = asset;
    return Results.Created($"/api/v2/assets/{asset.CollectionName}/{asset.Key}", asset);
});
app.MapGet("/api/v2/assets/{collection}", (string collection, string? filter) =>
    assets.TryGetValue(collection, out var items)
        ? Results.Ok(items.Values.Where(a => string.IsNullOrEmpty(filter) || a.Name.Contains(filter, StringComparison.OrdinalIgnoreCase)).ToList())
        : Results.NotFound($"no collection {collection}"));
app.MapGet("/api/v2/assets/{collection}/{key}", (string collection, string key) =>
    assets.GetValueOrDefault(collection)?.GetValueOrDefault(key) is { } asset ? Results.Ok(asset) : Results.NotFound($"no asset {collection}/{key}"));
app.MapDelete("/api/v2/assets/{collection}/{key}", (string collection, string key) =>
    assets.GetValueOrDefault(collection)?.Remove(key) == true ? Results.NoContent() : Results.NotFound($"no asset {collection}/{key}"));

// api/v1: users and instance information
app.MapPost("/api/v1/user", (HttpContext context, ProvisionRequest request) =>
{
    User? user;
    if (!string.IsNullOrWhiteSpace(request.ObsaDexId))
    {
        var id = Id(context, request.ObsaDexId);
        user = users.GetValueOrDefault(id) ?? (users[id] = new User(id, request.EmailAddress, request.DisplayName, DateTime.UtcNow));
    }
    else if (!string.IsNullOrWhiteSpace(request.EmailAddress))
    {
        user = UserByEmail(request.EmailAddress);
        if (user == null)
        {
            user = new User($"WL_{Random.Shared.NextInt64(1L << 62):D20}", request.EmailAddress, request.DisplayName, DateTime.UtcNow);
            users[user.ObsaDexId] = user;
        }
    }
    else return Results.UnprocessableEntity("an e-mail address or an ObsaDex ID is needed");
    return Results.Ok(new { user.ObsaDexId });
});
app.MapGet("/api/v1/user/profile", (HttpContext context) =>
    users.GetValueOrDefault(Id(context, "me")) is { } user
        ? Results.Ok(new { user.ObsaDexId, user.EmailAddress, user.DisplayName, seed.UserCanCreate })
        : Results.NotFound("user is not provisioned"));
app.MapGet("/api/v1/instanceinformation", () => Results.Ok(seed.InstanceInformation));

// api/v1: folders; each user's root folder is made when first needed
Folder Root(string owner)
{
    if (!roots.TryGetValue(owner, out var hash))
    {
        roots[owner] = hash = NewKey();
        folders[hash] = new Folder(hash, "root", owner, null);
    }
    return folders[hash];
}
Dictionary<string, object?> BaseFolder(Folder folder) => new()
{
    ["hash"] = folder.Hash, ["name"] = folder.Name, ["owner"] = UserOf(folder.OwnerId),
    ["parentFolder"] = folder.ParentHash == null ? null : BaseFolder(folders[folder.ParentHash]),
    ["subFolderCount"] = folders.Values.Count(f => f.ParentHash == folder.Hash),
    ["mediaCount"] = media.Values.Count(m => m.FolderHash == folder.Hash)
};
object MediaDto(Media m) => new
{
    m.Hash, m.StorageFileId, m.Title, m.Privacy, m.ShareDateTime, m.UploadDateTime,
    Owner = UserOf(m.OwnerId), ParentFolder = BaseFolder(folders[m.FolderHash])
};
object FolderDto(Folder folder)
{
    var dto = BaseFolder(folder);
    dto["subFolders"] = folders.Values.Where(f => f.ParentHash == folder.Hash).Select(BaseFolder).ToList();
    dto["media"] = media.Values.Where(m => m.FolderHash == folder.Hash).Select(MediaDto).ToList();
    return dto;
}
IResult CreateFolder(HttpContext context, string? parentHash, FolderRequest request)
{
    var owner = Id(context, request.ObsaDexId ?? "me");
    var parent = parentHash == null ? Root(owner) : folders.GetValueOrDefault(parentHash);
    if (parent == null) return Results.NotFound($"no folder {parentHash}");
    var hash = NewKey();
    var folder = folders[hash] = new Folder(hash, request.Name, owner, parent.Hash);
    return Results.Created($"/api/v1/folder/{folder.Hash}", FolderDto(folder));
}
app.MapPost("/api/v1/folder/{parentHash}", (HttpContext context, string parentHash, FolderRequest request) => CreateFolder(context, parentHash, request));
app.MapPost("/api/v1/folder", (HttpContext context, FolderRequest request) => CreateFolder(context, null, request));
app.MapGet("/api/v1/folder/root", (HttpContext context, string userId) => Results.Ok(FolderDto(Root(Id(context, userId)))));

// api/v1: groups, their members and videos
app.MapGet("/api/v1/group/{id}/members", (string id) =>
    groups.TryGetValue(id, out var group) ? Results.Ok(group.Members) : Results.NotFound($"no group {id}"));
app.MapPost("/api/v1/group/{id}/members", (string id, MemberRequest request) =>
{
    if (!groups.TryGetValue(id, out var group)) return Results.NotFound($"no group {id}");
    if (group.Members.Any(m => string.Equals(m.EmailAddress, request.MemberEmail, StringComparison.OrdinalIgnoreCase)))
        return Results.Conflict($"{request.MemberEmail} is a member already");
    var member = new GroupMember(NewKey(), UserByEmail(request.MemberEmail)?.ObsaDexId, request.MemberEmail, request.Role);
    group.Members.Add(member);
    return Results.Created($"/api/v1/group/{id}/members", member);
});
IResult GroupVideo(string id, HashRequest request, bool add)
{
    if (!groups.TryGetValue(id, out var group)) return Results.NotFound($"no group {id}");
    if (!media.ContainsKey(request.Hash)) return Results.UnprocessableEntity($"no media {request.Hash}");
    group.Videos.Remove(request.Hash);
    if (add) group.Videos.Add(request.Hash);
    return Results.NoContent();
}
app.MapPost("/api/v1/group/{id}/videos", (string id, HashRequest request) => GroupVideo(id, request, true));
app.MapDelete("/api/v1/group/{id}/videos", (string id, [FromBody] HashRequest request) => GroupVideo(id, request, false));

// api/v3: media
app.MapPost("/api/v3/media", (HttpContext context, MediaRequest request) =>
{
    var owner = Id(context, "me");
    var folder = request.ParentFolderHash == null ? Root(owner) : folders.GetValueOrDefault(request.ParentFolderHash);
    if (folder == null) return Results.NotFound($"no folder {request.ParentFolderHash}");
    var m = new Media { Hash = NewKey(), Title = request.Title, Privacy = request.Privacy ?? "Private", StorageFileId = request.MediaFileId, OwnerId = owner, FolderHash = folder.Hash };
    media[m.Hash] = m;
    return Results.Created($"/api/v3/media/{m.Hash}", MediaDto(m));
});
app.MapGet("/api/v3/media/{hash}", (string hash) =>
    media.TryGetValue(hash, out var m) ? Results.Ok(MediaDto(m)) : Results.NotFound($"no media {hash}"));
app.MapPut("/api/v3/media/{hash}", (string hash, CompleteRequest request) =>
{
    if (!media.TryGetValue(hash, out var m)) return Results.NotFound($"no media {hash}");
    m.StorageFileId = request.MediaFileId ?? m.StorageFileId;
    m.UploadDateTime = DateTime.UtcNow;
    return Results.Accepted($"/api/v3/media/{hash}", MediaDto(m));
});
app.MapDelete("/api/v3/media/{hash}", (string hash) =>
{
    if (!media.Remove(hash)) return Results.NotFound($"no media {hash}");
    foreach (var group in groups.Values) group.Videos.Remove(hash);
    return Results.NoContent();
});

// api/v1: profiles, each a set of named items of a user
Dictionary<string, JsonNode?>? Profile(string id, string name) => profiles.GetValueOrDefault(id)?.GetValueOrDefault(name);
bool Listed(string? list, string value) => string.IsNullOrEmpty(list) || list.Split(',').Contains(value);
JsonObject ProfileSet(string id, string? names, string? keys)
{
    var set = new JsonObject { ["obsaDexId"] = id };
    foreach (var (name, items) in profiles.GetValueOrDefault(id) ?? new())
        foreach (var (key, value) in items)
            if (Listed(names, name) && Listed(keys, key) && key != "obsaDexId")
                ((JsonArray)(set[key] ??= new JsonArray())).Add(new JsonObject { ["profile"] = name, ["value"] = value?.DeepClone() });
    return set;
}
app.MapPost("/api/v1/profiles/{id}/{name}", (HttpContext context, string id, string name, Dictionary<string, JsonNode?> items) =>
{
    id = Id(context, id);
    if (Profile(id, name) != null) return Results.Conflict($"profile {name} exists");
    (profiles.TryGetValue(id, out var named) ? named : profiles[id] = new())[name] = items;
    return Results.Created($"/api/v1/profiles/{id}/{name}", null);
});
app.MapGet("/api/v1/profiles/{id}/{name}", (HttpContext context, string id, string name) =>
{
    id = Id(context, id);
    if (Profile(id, name) is not { } items) return Results.NotFound($"no profile {name}");
    var flat = new JsonObject { ["obsaDexId"] = id };
    foreach (var (key, value) in items) flat[key] = value?.DeepClone();
    return Results.Ok(flat);
});
app.MapPatch("/api/v1/profiles/{id}/{name}", (HttpContext context, string id, string name, Dictionary<string, JsonNode?> items) =>
{
    id = Id(context, id);
    if (Profile(id, name) is not { } stored) (profiles.TryGetValue(id, out var named) ? named : profiles[id] = new())[name] = items;
    else foreach (var (key, value) in items) stored[key] = value;
    return Results.NoContent();
});
app.MapDelete("/api/v1/profiles/{id}/{name}", (HttpContext context, string id, string name) =>
    profiles.GetValueOrDefault(Id(context, id))?.Remove(name) == true ? Results.NoContent() : Results.NotFound($"no profile {name}"));
app.MapGet("/api/v1/profiles/{id}", (HttpContext context, string id, [FromQuery(Name = "profiles")] string? names, string? keys) =>
{
    id = Id(context, id);
    return Results.Ok(users.ContainsKey(id) || profiles.ContainsKey(id) ? ProfileSet(id, names, keys) : new JsonArray());
});
app.MapPost("/api/v1/profiles", (HttpContext context, ProfileQuery query) =>
{
    IEnumerable<string?> ids;
    if (!string.IsNullOrEmpty(query.ObsaDexIds)) ids = query.ObsaDexIds.Split(',').Select(id => Id(context, id));
    else if (!string.IsNullOrEmpty(query.EmailAddresses)) ids = query.EmailAddresses.Split(',').Select(e => UserByEmail(e)?.ObsaDexId);
    else return Results.BadRequest("obsaDexIds or emailAddresses is needed");
    return Results.Ok(ids.Where(id => id != null && (users.ContainsKey(id) || profiles.ContainsKey(id)))
        .Distinct().Select(id => ProfileSet(id!, query.Profiles, query.Keys)).ToList());
});

// api/v2: survey responses
app.MapGet("/api/v2/survey/{surveyId}/{obsaDexId}", (HttpContext context, string surveyId, string obsaDexId, string? product) =>
{
    var id = Id(context, obsaDexId);
    var responses = (seed.Surveys.GetValueOrDefault(surveyId) ?? new())
        .Where(r => (string?)r["obsaDexId"] == id && (product == null || (string?)r["product"] == product)).ToList();
    return responses.Count == 0 ? Results.NotFound($"no responses to {surveyId}") : Results.Ok(new { surveyId, surveyResponses = responses });
});

app.Run();

class Seed
{
    public JsonObject? InstanceInformation { get; set; }
    public bool UserCanCreate { get; set; }
    public List<Group> Groups { get; set; } = new();
    public Dictionary<string, List<JsonObject>> Surveys { get; set; } = new();
}
class Group
{
    public string Id { get; set; } = "";
    public string? Name { get; set; }
    public List<GroupMember> Members { get; set; } = new();
    public List<string> Videos { get; set; } = new();
}
class Media
{
    public string Hash { get; set; } = "";
    public string? Title { get; set; }
    public string Privacy { get; set; } = "Private";
    public string? StorageFileId { get; set; }
    public string OwnerId { get; set; } = "";
    public string FolderHash { get; set; } = "";
    public DateTime ShareDateTime { get; set; } = DateTime.UtcNow;
    public DateTime? UploadDateTime { get; set; }
}
record GroupMember(string? Id, string? ObsaDexId, string? EmailAddress, string? Role);
record Collection(string Name, string? Title, string? Description);
record Asset(string Key, string CollectionName, string Name, string? Content);
record User(string ObsaDexId, string? EmailAddress, string? DisplayName, DateTime? FirstAccess);
record Folder(string Hash, string? Name, string OwnerId, string? ParentHash);
record ProvisionRequest(string? ObsaDexId, string? EmailAddress, string? DisplayName);
record FolderRequest(string? ObsaDexId, string? Name);
record MemberRequest(string MemberEmail, string? Role);
record HashRequest(string Hash);
record MediaRequest(string? Title, string? ParentFolderHash, string? Privacy, string? MediaFileId);
record CompleteRequest(string? MediaFileId);
record ProfileQuery(string? ObsaDexIds, string? EmailAddresses, string? Profiles, string? Keys);
