/*
 * Holds the description, tenant id and client id that InstanceInformationApi deserializes from its
 * endpoint.
 */
namespace ObsaDex.CloudServices.Api.Apis.Presentation
{
    public class InstanceInformation
    {
        public string InstanceDescription { get; set; }
        public string TenantId { get; set; }
        public string ClientId { get; set; }
    }
}
