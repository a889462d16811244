/*
 * Request body for posting media, with keys fixed by JsonProperty. Two keys are snake_case,
 * "is_review" and "date_recorded", while the rest are camelCase.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObsaDex.CloudServices.Api.Models;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    public class PostMediaRequest
    {
        [JsonProperty("thumbnails")]
        public List<ThumbnailInfo> Thumbnails { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("latitude")]
        public float? Latitude { get; set; }

        [JsonProperty("longitude")]
        public float? Longitude { get; set; }

        [JsonProperty("is_review")]
        public bool IsReview { get; set; }

        /// <summary>
        /// This is a plain string, so the caller chooses its date format.
        /// </summary>
        [JsonProperty("date_recorded")]
        public string DateRecorded { get; set; }

        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        [JsonProperty("xmpFileId")]
        public string XmpFileId { get; set; }

        [JsonProperty("posterFileId")]
        public string PosterFileId { get; set; }

        /// <summary>
        /// The property is singular but the JSON key is "spritesFileId", the same key that
        /// CompleteMediaRequest uses.
        /// </summary>
        [JsonProperty("spritesFileId")]
        public string SpriteFileId { get; set; }
    }
}
