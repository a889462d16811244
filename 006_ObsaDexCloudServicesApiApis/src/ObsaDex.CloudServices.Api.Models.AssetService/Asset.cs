namespace ObsaDex.CloudServices.Api.Models.AssetService
{
    /// <summary>
    /// An asset as the service stores it; Key is the service's name for it in its collection.
    /// </summary>
    public class Asset
    {
        public string Key { get; set; }
        public string CollectionName { get; set; }
        public string Name { get; set; }
        public string Content { get; set; }
    }
}
