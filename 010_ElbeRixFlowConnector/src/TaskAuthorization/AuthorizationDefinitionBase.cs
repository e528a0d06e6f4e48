/*
 * Data-contract base for authorization definitions. Subclasses supply AuthenticationType, while
 * Name and Description are the stored members. KnownType lists the concrete types the serializer
 * may meet where this base is declared, and IsReference keeps a shared instance as one object in
 * the serialized graph. Equality uses the exact runtime type, Name and Description.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    [DataContract(Namespace = "http://elberix.se/connector/authorization/1.0", IsReference=true)]
    [KnownType(typeof(ApiKeyAuthorizationDefinition))]
    [KnownType(typeof(RestApiKeyAuthorizationDefinition))]
    [KnownType(typeof(BasicAuthorizationDefinition))]
    [KnownType(typeof(OAuth2AuthorizationDefinition))]
    public abstract class AuthorizationDefinitionBase:IAuthorizationDefinition, IEquatable<AuthorizationDefinitionBase>, IExtensibleDataObject
    {
        public abstract string AuthenticationType { get; }

        [DataMember]
        [Category("General")]
        public string Name { get; set; }
        [DataMember]
        [Category("General")]
        public string Description { get; set; }

        public override string ToString()
        {
            // Returns null when no name is set.
            return Name;
        }

        public bool Equals(AuthorizationDefinitionBase other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(Name, other.Name) && string.Equals(Description, other.Description);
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

            // Two definitions of different concrete types are never equal, even if their names
            // match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AuthorizationDefinitionBase)obj);
        }

        public override int GetHashCode()
        {
            // Constant, so equal objects hash alike even as Name and Description change.
            return -1;
        }

        public static bool operator ==(AuthorizationDefinitionBase left, AuthorizationDefinitionBase right)
        {
            // object.Equals makes two nulls equal.
            return Equals(left, right);
        }

        public static bool operator !=(AuthorizationDefinitionBase left, AuthorizationDefinitionBase right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Keeps data members this contract does not know, so they survive being read and written
        /// back.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
