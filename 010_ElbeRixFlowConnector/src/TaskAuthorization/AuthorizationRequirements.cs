/*
 * Serializable list of the authorization definitions a task requires, together with a mode value.
 * KnownType lets the serializer handle each concrete definition type behind the interface.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
	[DataContract(Namespace = "http://elberix.se/connector/authorization/1.0")]
	[KnownType(typeof(ApiKeyAuthorizationDefinition))]
	[KnownType(typeof(RestApiKeyAuthorizationDefinition))]
	[KnownType(typeof(BasicAuthorizationDefinition))]
	[KnownType(typeof(OAuth2AuthorizationDefinition))]
    public class AuthorizationRequirements: IAuthorizationRequirements
    {
	    public AuthorizationRequirements(IEnumerable<IAuthorizationDefinition> requirements)
	    {
		    // The sequence is stored as given, not copied.
		    Requirements = requirements;
	    }

	    [DataMember]
	    public AuthorizationRequirementsMode Mode { get; set; }
	    [DataMember]
	    public IEnumerable<IAuthorizationDefinition> Requirements { get; set; }
    }
}
