/*
 * Authorization definition whose type is "Basic". It adds nothing to the base name and
 * description.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    [DataContract(Namespace="http://elberix.se/connector/authorization/1.0", IsReference=true)]
    public class BasicAuthorizationDefinition : AuthorizationDefinitionBase
    {
        public override string AuthenticationType => "Basic";
    }
}
