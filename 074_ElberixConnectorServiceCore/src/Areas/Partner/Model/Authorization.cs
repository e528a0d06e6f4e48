using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Serialization;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;

namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    /// <summary>
    ///     Authorization for a partner is either based on username/password or an api key. Never both.
    /// </summary>
    [JsonDerivedType(typeof(Implicit), "Implicit")]
    [JsonDerivedType(typeof(UsernameAuthorization), "UsernameAuthorization")]
    [JsonDerivedType(typeof(ApiKeyAuthorization), "ApiKeyAuthorization")]
    [JsonDerivedType(typeof(TokenAuthorization), "TokenAuthorization")]
    public abstract class PartnerAuthorization
    {
        /// <summary>
        ///     Is it valid for use when the partner is communicating with the service?
        /// </summary>
        public bool PartnerToService { get; set; }

        /// <summary>
        ///     Is it valid for use when the service is communicating with the partner?
        /// </summary>
        public bool ServiceToPartner { get; set; }

        /// <summary>
        /// Each entry is stored in the partner's JSON under the JsonDerivedType name above, so
        /// renaming one stops saved partners from loading. Implementations add credentials only
        /// when ServiceToPartner is set. They may change the client's default headers or the
        /// endpoint's Url, so the request must use that same client and endpoint.
        /// </summary>
        public abstract void ApplyAuthorization(HttpClient httpClient, HttpEndpoint endpoint);
    }

    /// <summary>
    ///     Implicit authorization, for establishing trust between service and partner
    /// </summary>
    public class Implicit : PartnerAuthorization
    {
        /// <summary>
        /// Adds nothing to the request. The entry only records trust in the directions its flags
        /// set.
        /// </summary>
        public override void ApplyAuthorization(HttpClient httpClient, HttpEndpoint endpoint)
        {
            // No-op
        }
    }

    /// <summary>
    ///     Username and password authorization
    /// </summary>
    public class UsernameAuthorization : PartnerAuthorization
    {
        public string User { get; set; }
        public ProtectedValue Password { get; set; }

        public string Domain { get; set; }

        public override void ApplyAuthorization(HttpClient httpClient, HttpEndpoint endpoint)
        {
            // Add Basic Authorization header
            if (ServiceToPartner)
            {
                // The value is "user:password" in UTF-8, then Base64. For example, "a:b" becomes
                // "YTpi". Domain is not part of the header.
                var authBytes = Encoding.UTF8.GetBytes($"{User}:{(string)Password}");
                var authText = Convert.ToBase64String(authBytes);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authText);
            }
        }
    }

    /// <summary>
    ///     Api key authorization
    /// </summary>
    public class ApiKeyAuthorization : PartnerAuthorization
    {
        public string KeyName { get; set; }
        public ApiKeyLocation Location { get; set; }
        public ProtectedValue Key { get; set; }

        public override void ApplyAuthorization(HttpClient httpClient, HttpEndpoint endpoint)
        {
            // Add api key header or append it to the query string
            if (ServiceToPartner)
            {
                // In header mode KeyName is the header name. Otherwise "KeyName=Key" goes into the
                // endpoint's query string, so KeyName "apikey" and Key "k1" add "apikey=k1".
                if (Location == ApiKeyLocation.HttpHeader)
                    httpClient.DefaultRequestHeaders.Add(KeyName, Key);
                else
                    endpoint.ApplyApiKey($"{KeyName}={(string)Key}");
            }
        }
    }

    /// <summary>
    ///     Token authorization
    /// </summary>
    public class TokenAuthorization : PartnerAuthorization
    {
        public ProtectedValue Token { get; set; }

        public override void ApplyAuthorization(HttpClient httpClient, HttpEndpoint endpoint)
        {
            // This replaces any Authorization header set earlier on the same client, including a
            // Basic header from an entry applied before it.
            if (ServiceToPartner)
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", Token);
        }
    }

    /// <summary>
    ///     What configuration a partner is authorized to run.
    /// </summary>
    public class ConfigurationAuthorization
    {
        /// <summary>
        /// There is one entry per ConfigurationId. Enabling a configuration sets this flag on the
        /// existing entry instead of adding a second one.
        /// </summary>
        public bool UsageAllowed { get; set; }

        public Guid ConfigurationId { get; set; }
    }
}
