using System;
using System.Runtime.Serialization;
using ElbeRix.Flow.Connector.TaskAuthorization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
	/// <summary>
	/// Contains a security configuration for an operation.
	/// This object has to be tagged as DataContract and DataMember serializable.
	/// The contained OperationSecurityDefinition configuration object must be tagged with the KnownType attribute.
	/// Sample of KnownType attribute for a test configuration object:
	///   [KnownType(typeof(TestConfiguration)]
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
	[KnownType(typeof(OAuthOperationSecurityConfiguration))]
	[KnownType(typeof(ApiKeyAuthorizationDefinition))]
	[KnownType(typeof(RestApiKeyAuthorizationDefinition))]
	[KnownType(typeof(BasicAuthorizationDefinition))]
	[KnownType(typeof(OAuth2AuthorizationDefinition))]
	public class OperationSecurityConfiguration : IEquatable<OperationSecurityConfiguration>
	{
		/// <summary>
		/// The security definitition for the operation.
		/// </summary>
		[DataMember] public IAuthorizationDefinition OperationSecurityDefinition { get; set; }

		/// <summary>
		/// Compared through object.Equals, so the definition's own Equals decides; two null
		/// definitions are equal.
		/// </summary>
		public bool Equals(OperationSecurityConfiguration other)
		{
			if (other is null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Any concrete definition type must appear in the KnownType list above to serialize.
			return Equals(OperationSecurityDefinition, other.OperationSecurityDefinition);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((OperationSecurityConfiguration) obj);
		}

		/// <summary>
		/// A constant hash keeps it consistent with Equals on a mutable definition. All instances
		/// share one bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return -1;
		}

		/// <summary>
		/// The static object.Equals handles nulls before calling the override.
		/// </summary>
		public static bool operator ==(OperationSecurityConfiguration left, OperationSecurityConfiguration right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(OperationSecurityConfiguration left, OperationSecurityConfiguration right)
		{
			return !Equals(left, right);
		}
	}
}
