using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    [DataContract(Namespace = "http://elberix.se/connector/authorization/1.0", IsReference = true)]
    public class RestApiKeyAuthorizationDefinition:AuthorizationDefinitionBase
    {
        /// <summary>
        /// The type name comes from AuthenticationTypes.RestApiKey. No fields are added to the
        /// base.
        /// </summary>
        public override string AuthenticationType => AuthenticationTypes.RestApiKey;
    }
}
