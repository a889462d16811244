/*
 * Request body that completes a media item by naming its uploaded file ids and a description.
 * DataMember names fix the camelCase keys, and Json.NET honors these attributes.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    [DataContract]
    public class CompleteMediaRequest
    {
        [DataMember(Name = "mediaFileId")]
        public string MediaFileId { get; set; }

        [DataMember(Name = "posterFileId")]
        public string PosterFileId { get; set; }

        [DataMember(Name = "xmpFileId")]
        public string XmpFileId { get; set; }

        [DataMember(Name = "spritesFileId")]
        public string SpritesFileId { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Prints the request as indented JSON, keyed by the DataMember names.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
