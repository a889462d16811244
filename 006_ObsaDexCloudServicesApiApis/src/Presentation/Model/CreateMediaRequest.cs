/*
 * Request body for creating media. Json.NET writes the two enum members as their names through
 * StringEnumConverter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    [DataContract]
    public class CreateMediaRequest
    {
        [DataMember(Name = "title")]
        public string Title { get; set; }

        [DataMember(Name = "parentFolderHash")]
        public string ParentFolderHash { get; set; }

        /// <summary>
        /// Without this converter, Json.NET would write the enum as a number. With it, the member
        /// name is written, as text such as "Public" rather than 0.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [DataMember(Name = "privacy")]
        public MediaPrivacy Privacy { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        [DataMember(Name = "transcriptionOption")]
        public TranscriptionOption TranscriptionOption { get; set; }

        [DataMember(Name = "mediaFileId")]
        public string MediaFileId { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }
    }
}
