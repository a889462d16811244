/*
 * Response data contract carrying only the provisioned user's id.
 */
using System.Runtime.Serialization;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    [DataContract]
    public class ProvisionUserResponse
    {
        [DataMember(Name = "obsaDexId")]
        public string ObsaDexId { get; set; }
    }
}
