/*
 * Builds the runtime configuration from an execution request by copying its username, password and
 * flow user across unchanged.
 */
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Execution
{
    public class RuntimeConfigurationParser
    {
        public static DB2iSeriesDatabaseRuntimeConfiguration GetRuntimeConfiguration(ExecutionRequestMessage requestMessage)
        {
            // A null request throws NullReferenceException, since no check precedes these reads.
            return new DB2iSeriesDatabaseRuntimeConfiguration
            {
                User = requestMessage.Username,
                Password = requestMessage.Password,
                FlowUserId = requestMessage.FlowUser
            };
        }
    }
}
