/*
 * Plain request-body shapes that describe a new partner: its name, version and tags, plus two
 * optional integration blocks. One block is for HTTP polling with registration credentials, and
 * the other is for an HTTP API with separate authentication in each direction. The classes hold
 * data only and carry no validation, and their authentication types are distinct from the model's
 * authorization classes of the same names.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.API.Model
{
    public class NewPartner
    {

        /// <summary>
        /// Nullable, so a body may leave the id out.
        /// </summary>
        public Guid? Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public IEnumerable<PartnerTag> PartnerTags { get; set; }

        public HttpApiIntegration HttpApiIntegration { get; set; }

        public HttpPollIntegration HttpPollIntegration { get; set; }

    }

    public class HttpPollIntegration
    {
        public bool Enabled { get; set; }

        public string RegistrationEndpoint { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
    
    public class HttpApiIntegration
    {
        public bool Enabled { get; set; }

        public ServiceToPartnerAuthentication ServiceToPartnerAuthentication { get; set; }

        public PartnerToServiceAuthentication PartnerToServiceAuthentication { get; set; }
    }

    public class PartnerToServiceAuthentication
    {
        /// <summary>
        /// Either or both of these may be set; nothing here enforces a choice between them.
        /// </summary>
        public UsernameAuthorization UsernameAuthorization { get; set; }

        public ApiKeyAuthorization ApiKeyAuthorization { get; set; }
    }

    public class ServiceToPartnerAuthentication
    {
        public UsernameAuthorization UsernameAuthorization { get; set; }

        public ApiKeyAuthorization ApiKeyAuthorization { get; set; }
    }

    public class ApiKeyAuthorization
    {
        public string Key { get; set; }

        public string KeyName { get; set; }

        public ApiKeyLocation Location { get; set; }
    }

    public class UsernameAuthorization
    {
        public string Password { get; set; }

        public string User { get; set; }
    }

    public class PartnerTag
    {
        public Guid? Id { get; set; }

        public string Tag { get; set; }
    }
}
