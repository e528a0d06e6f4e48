/*
 * Data contracts for an OAuth2 requirement and its scopes, under one serializer namespace; the
 * definition extends AuthorizationDefinitionBase, is marked IsReference so an instance shared in a
 * graph is written once, and groups its settings under OAuth2 in a property grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
	/// <summary>
	/// An OAuth2 requirement: the flow (Implicit, Password, Application, AccessCode), its endpoints
	/// and scopes.
	/// </summary>
	[DataContract(Namespace = "http://elberix.se/connector/authorization/1.0", IsReference = true)]
	public class OAuth2AuthorizationDefinition : AuthorizationDefinitionBase
	{
		public override string AuthenticationType => "OAuth2";

		[DataMember]
		[Category("OAuth2")]
		public string Flow { get; set; }

		[DataMember]
		[Category("OAuth2")]
		public string AuthorizationUrl { get; set; }

		[DataMember]
		[Category("OAuth2")]
		public string TokenUrl { get; set; }

		/// <summary>
		/// DataContractSerializer does not run this initializer, so a deserialized definition whose
		/// data has no Scopes element holds null.
		/// </summary>
		[DataMember]
		[Category("OAuth2")]
		public List<OAuth2Scope> Scopes { get; set; } = new List<OAuth2Scope>();
	}

	[DataContract(Namespace = "http://elberix.se/connector/authorization/1.0")]
	public class OAuth2Scope
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }
	}
}
