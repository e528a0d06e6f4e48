/*
 * Copies a request message's sign-in fields into a new runtime configuration: username, password,
 * client access token and flow user, with no checks or defaults.
 */
using Elberix.Connector.Runtime.Model;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Execution
{
    public class WELTADORRuntimeConfigurationParser
    {
        public static WELTADORRuntimeConfiguration GetRuntimeConfiguration(ExecutionRequestMessage requestMessage)
        {
            return new WELTADORRuntimeConfiguration
            {
                User = requestMessage.Username,
                Password = requestMessage.Password,
                AccessToken = requestMessage.ClientAccessToken,
                FlowUserId = requestMessage.FlowUser
            };
        }
    }
}
