/*
 * Data contract for creating a folder. Its members are serialized under their property names.
 */
using System.Runtime.Serialization;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    [DataContract]
    public class CreateFolderRequest
    {
        [DataMember]
        public string ObsaDexId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
