using System.Text.Json.Serialization;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;

namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
    /// <summary>
    ///     A partner
    /// </summary>
    public interface IPartner
    {
        /// <summary>
        ///     Internal, local Id
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        ///     Name of partner
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Returns the first HttpPoll integration, or null when there is none or the list itself is
        /// null. These are default interface members, so they are reached only through an IPartner
        /// reference.
        /// </summary>
        HttpPoll HttpPoll => IntegrationTypes?.OfType<HttpPoll>().FirstOrDefault();

        /// <summary>
        /// Returns the first HttpApi integration under the same rule.
        /// </summary>
        HttpApi HttpApi => IntegrationTypes?.OfType<HttpApi>().FirstOrDefault();

        /// <summary>
        ///     Partner version, implementation type
        /// </summary>
        string Version { get; set; }

        /// <summary>
        ///     Partner public key, used when signing a message as received by the service
        /// </summary>
        string PartnerPublicKey { get; set; }

        /// <summary>
        ///     Service public key, used by the partner when signing a message responding to a request
        /// </summary>
        string PublicKey { get; set; }

        /// <summary>
        ///     Service private key, used when signing a message responding to a request
        /// </summary>
        ProtectedValue PrivateKey { get; set; }

        /// <summary>
        ///     Api key associated with this message. This key will be expected by every endpoint, and requests from the service
        ///     to the partner
        ///     will be annotated with this api key.
        /// </summary>
        ProtectedValue ApiKey { get; set; }

        /// <summary>
        ///     Tags associated with this partner
        /// </summary>
        IList<PartnerTag> Tags { get; set; }

        /// <summary>
        ///     Integration types associated with this partner
        /// </summary>
        IList<PartnerIntegration> IntegrationTypes { get; set; }

        /// <summary>
        /// The enable endpoint looks entries up here by ConfigurationId and adds one when none
        /// matches.
        /// </summary>
        IList<ConfigurationAuthorization> ConfigurationAuthorizations { get; set; }

        /// <summary>
        ///     Force http poll over https instead of http. Needed in legacy O2 versions.
        /// </summary>
        bool ForceTrusted { get; set; }
    }

    /// <summary>
    /// Two partners are equal when Id and Version match. Name, keys, tags and integrations are
    /// ignored.
    /// </summary>
    public class Partner : IPartner, IEquatable<Partner>
    {
        public IList<PartnerTag> Tags { get; set; }=new List<PartnerTag>();

        public IList<PartnerIntegration> IntegrationTypes { get; set; }= new List<PartnerIntegration>();

        public IList<ConfigurationAuthorization> ConfigurationAuthorizations { get; set; }= new List<ConfigurationAuthorization>();

        /// <summary>
        /// A new instance is built on every read, so compare by Id and Version rather than by
        /// reference. Changes made to one instance do not carry over to the next read.
        /// </summary>
        public static IPartner InternalPartner => new Partner
            {Name = "internal", Id = Guid.Parse("BD26C698-DFDF-4A0B-86A6-B0C50BB2BB49"), Version = "2.0"};

        /// <summary>
        /// Same rule: a fresh instance with a fixed Id on every read.
        /// </summary>
        public static IPartner ConnectorServicePartner => new Partner
            {Name = "connectorService", Id = Guid.Parse("256E1840-F0FA-4FF9-8193-C08820C28DDB"), Version = "2.0"};

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string PartnerPublicKey { get; set; }

        public string PublicKey { get; set; }

        public ProtectedValue PrivateKey { get; set; }

        public ProtectedValue ApiKey { get; set; }

        public bool ForceTrusted { get; set; }

        public bool Equals(Partner other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return Id.Equals(other.Id) && Version == other.Version;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Partner) obj);
        }

        /// <summary>
        /// A constant hash always agrees with Equals, even if Id or Version change while the
        /// partner sits in a set or a dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }

        /// <summary>
        /// The static object.Equals handles nulls first and then calls the override, so two nulls
        /// compare equal.
        /// </summary>
        public static bool operator ==(Partner left, Partner right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Partner left, Partner right)
        {
            return !Equals(left, right);
        }
    }
}
