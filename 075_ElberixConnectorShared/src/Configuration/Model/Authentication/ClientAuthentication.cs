/*
 * Models the sign-in flows a connector can use as a data contract hierarchy. The base class
 * carries the Id and optional ParentId every flow shares, and each subclass adds its flow's string
 * settings and a fixed Type name. The KnownType list lets the data contract serializer send a
 * value typed as ClientAuthentication as any of the six subclasses, so a new flow must be added
 * there to round-trip. ToDictionary flattens a flow's settings into a name-keyed dictionary, the
 * same shape RawConfiguration carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.Configuration.Model.Authentication
{
	/// <summary>
	/// How a connector signs in to the system it calls.
	/// </summary>
	public interface IClientAuthentication
	{
		Guid Id { get; set; }

		Guid? ParentId { get; set; }

		/// <summary>The name the flow is known by: None, Basic, OAuth2PasswordCredentials, OAuth2AuthorizationCode, OAuth2ClientCredentials or OpenId.</summary>
		string Type { get; }

		/// <summary>The settings of the flow by property name.</summary>
		Dictionary<string, string> ToDictionary();
	}

	/// <summary>
	/// IsReference = true keeps object identity when the same instance appears more than once in a
	/// serialized graph.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	[KnownType(typeof(NoAuthentication))]
	[KnownType(typeof(BasicAuthentication))]
	[KnownType(typeof(PasswordCredentials))]
	[KnownType(typeof(ClientCredentials))]
	[KnownType(typeof(AuthorizationCode))]
	[KnownType(typeof(OpenIdAuthentication))]
	public abstract class ClientAuthentication : IClientAuthentication
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public Guid? ParentId { get; set; }

		/// <summary>
		/// Not a DataMember. The subclass itself is what travels, and Type follows from it.
		/// </summary>
		public abstract string Type { get; }

		/// <summary>
		/// Keeps only writable string properties not declared on this base, so Id, ParentId and the
		/// read-only Type and GrantType drop out. For example, BasicAuthentication with Username
		/// "u" and Password null gives {Username: "u", Password: null}. NoAuthentication and
		/// OpenIdAuthentication give an empty dictionary.
		/// </summary>
		public Dictionary<string, string> ToDictionary()
			=> GetType().GetProperties()
				.Where(p => p.DeclaringType != typeof(ClientAuthentication) && p.CanWrite && p.PropertyType == typeof(string))
				.ToDictionary(p => p.Name, p => (string)p.GetValue(this));
	}

	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class NoAuthentication : ClientAuthentication
	{
		public override string Type => "None";

	}

	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class OpenIdAuthentication : ClientAuthentication
	{
		public override string Type => "OpenId";

	}

	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class BasicAuthentication : ClientAuthentication
	{
		public override string Type => "Basic";

		[DataMember]
		public string Username { get; set; }

		[DataMember]
		public string Password { get; set; }
	}

	/// <summary>
	/// OAuth2 client credentials flow.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class ClientCredentials : ClientAuthentication
	{
		public override string Type => "OAuth2ClientCredentials";

		/// <summary>The OAuth2 grant_type of this flow.</summary>
		public string GrantType => "client_credentials";

		[DataMember]
		public string AccessTokenUrl { get; set; }

		[DataMember]
		public string ClientId { get; set; }

		[DataMember]
		public string ClientSecret { get; set; }

		[DataMember]
		public string Scope { get; set; }

		[DataMember]
		public string ExtraQueryParams { get; set; }
	}

	/// <summary>
	/// OAuth2 resource owner password flow.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class PasswordCredentials : ClientAuthentication
	{
		/// <summary>
		/// The only OAuth2 flow here that carries a user name and password alongside the client
		/// settings.
		/// </summary>
		public override string Type => "OAuth2PasswordCredentials";

		/// <summary>The OAuth2 grant_type of this flow.</summary>
		public string GrantType => "password";

		[DataMember]
		public string AccessTokenUrl { get; set; }

		[DataMember]
		public string ClientId { get; set; }

		[DataMember]
		public string ClientSecret { get; set; }

		[DataMember]
		public string Scope { get; set; }

		[DataMember]
		public string Username { get; set; }

		[DataMember]
		public string Password { get; set; }
	}

	/// <summary>
	/// OAuth2 authorization code flow.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.ConfigurationNamespace, IsReference = true)]
	public class AuthorizationCode : ClientAuthentication
	{
		public override string Type => "OAuth2AuthorizationCode";

		[DataMember]
		public string AccessTokenUrl { get; set; }

		[DataMember]
		public string ClientId { get; set; }

		[DataMember]
		public string ClientSecret { get; set; }

		[DataMember]
		public string Scope { get; set; }

		[DataMember]
		public string ExtraQueryParams { get; set; }

		/// <summary>
		/// The one setting this flow adds over ClientCredentials' fields.
		/// </summary>
		[DataMember]
		public string AuthUrl { get; set; }
	}
}
