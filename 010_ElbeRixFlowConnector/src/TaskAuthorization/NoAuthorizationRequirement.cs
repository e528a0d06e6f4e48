/*
 * Authorization definition whose type is "None", available as one shared instance.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    [DataContract(Namespace = "http://elberix.se/connector/authorization/1.0")]
    public class NoAuthorizationRequirement : AuthorizationDefinitionBase
    {
        private static NoAuthorizationRequirement _instance;
        /// <summary>
        /// Created on first access and reused afterward.
        /// </summary>
        public static IAuthorizationDefinition Instance => _instance ?? (_instance = new NoAuthorizationRequirement());

        public override string AuthenticationType => "None";
    }
}
