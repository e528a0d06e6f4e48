/*
 * Data-contract authorization definition for API keys. It adds ApiKeyName to the base name and
 * description. Equality requires the same runtime type, equal base fields and an equal ApiKeyName.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    [DataContract(Namespace="http://elberix.se/connector/authorization/1.0", IsReference=true)]
    public class ApiKeyAuthorizationDefinition : AuthorizationDefinitionBase, IEquatable<ApiKeyAuthorizationDefinition>
    {
        [Category("API key")]
        [DisplayName("API key name")]
        [DataMember]
        public string ApiKeyName { get; set; }
        public override string AuthenticationType => "API Key";

        public bool Equals(ApiKeyAuthorizationDefinition other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // base.Equals binds to the base class's typed overload, which compares Name and
            // Description.
            return base.Equals(other) && string.Equals(ApiKeyName, other.ApiKeyName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so an instance of a derived type never equals
            // this one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ApiKeyAuthorizationDefinition)obj);
        }

        public override int GetHashCode()
        {
            // Every instance hashes to -1. Equal objects always hash alike even after their
            // settable properties change, but hashed collections then compare entries one by one.
            return -1;
        }

        public static bool operator ==(ApiKeyAuthorizationDefinition left, ApiKeyAuthorizationDefinition right)
        {
            // Uses object.Equals, so two nulls are equal and a null is never equal to an instance.
            return Equals(left, right);
        }

        public static bool operator !=(ApiKeyAuthorizationDefinition left, ApiKeyAuthorizationDefinition right)
        {
            return !Equals(left, right);
        }
    }
}
