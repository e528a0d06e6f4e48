using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    [DataContract(Namespace = "http://elberix.se/connector/authorization/1.0", IsReference = true)]
    public class RestApiKeyAuthorizationDefinition:AuthorizationDefinitionBase
    {
        /// <summary>
        /// The type name comes from AuthenticationTypes.RestApiKey.
        /// </summary>
        public override string AuthenticationType => AuthenticationTypes.RestApiKey;

        /// <summary>
        /// The name the key is sent under.
        /// </summary>
        [DataMember]
        public string ApiKeyName { get; set; }

        /// <summary>
        /// Where the key is sent: as a header or in the query string.
        /// </summary>
        [DataMember]
        public ApiKeyLocation Location { get; set; }
    }
}
