/*
 * Request body for provisioning a user under camelCase data-contract names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Presentation.Model
{
    [DataContract]
    public class ProvisionUserRequest
    {
        [DataMember(Name = "obsaDexId")]
        public string ObsaDexId { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        [DataMember(Name = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Prints only the email and display name, as a fixed text format, not as JSON. ObsaDexId
        /// is left out.
        /// </summary>
        public override string ToString()
        {
            return $"ProvisionUserRequest[ EmailAddress = '{EmailAddress}', DisplayName = '{DisplayName}'";
        }
    }
}
