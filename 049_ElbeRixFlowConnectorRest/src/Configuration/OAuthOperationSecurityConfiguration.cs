/*
 * Holds the OAuth2 scopes that apply to one operation's security setting, serialized as a data
 * contract, and compares configurations by value over those scopes and the base configuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.TaskAuthorization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(Namespace = Constants.RestConnectorConfigurationNameSpace, IsReference = true, Name = "OauthOperationSecurityConfiguration")]
    public class OAuthOperationSecurityConfiguration : OperationSecurityConfiguration, IEquatable<OAuthOperationSecurityConfiguration>
    {
        public OAuthOperationSecurityConfiguration()
        {
            // Starts empty rather than null, so scopes can be added at once.
            ApplicableScopes = new List<OAuth2Scope>();
        }

        [DataMember]
        public List<OAuth2Scope> ApplicableScopes { get; set; }

        /// <summary>
        /// Both lists null counts as equal, one null does not, and two lists need equal scopes in
        /// the same order; only then does the base comparison decide.
        /// </summary>
        public bool Equals(OAuthOperationSecurityConfiguration other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            if(this.ApplicableScopes == null && other.ApplicableScopes != null) return false;
            if (this.ApplicableScopes != null && other.ApplicableScopes == null) return false;
            if(ApplicableScopes != null && other.ApplicableScopes != null && !this.ApplicableScopes.SequenceEqual(other.ApplicableScopes))return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match: a derived instance never equals this type.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((OAuthOperationSecurityConfiguration)obj);
        }

        public override int GetHashCode()
        {
            // Every instance returns the same hash, so equal instances always agree and hashed
            // lookups rely on Equals alone.
            return -1;
        }

        public static bool operator ==(OAuthOperationSecurityConfiguration left, OAuthOperationSecurityConfiguration right)
        {
            // Static object.Equals handles nulls, then calls the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(OAuthOperationSecurityConfiguration left, OAuthOperationSecurityConfiguration right)
        {
            return !Equals(left, right);
        }
    }
}
