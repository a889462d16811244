using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Models
{
    /// <summary>
    /// One thumbnail of a media upload.
    /// </summary>
    public class ThumbnailInfo
    {
        [JsonProperty("fileId")]
        public string FileId { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }
    }
}
