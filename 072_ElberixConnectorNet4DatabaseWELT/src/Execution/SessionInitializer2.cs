/*
 * Gives the runtime one static call that fixes the platform session initializer's type arguments
 * to the WELTADOR 10 configuration, the WELTADOR runtime settings and plain IDbConnection. It then
 * opens a session through the given connection factory.
 */
using System.Data;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Model;
using Elberix.Connector.Runtime.Model;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Execution
{
    /// <summary>Opens a WELTADOR session through the connector platform's session initializer (069).</summary>
    public class SessionInitializer2
    {
        public static ISession Connect(ConnectionFactory connectionFactory, WELTADOR10DatabaseConnectorConfiguration configuration, WELTADORRuntimeConfiguration runtimeConfig, bool executeInTransaction)
        {
            // A new initializer for each call; this class keeps nothing between sessions.
            return new SessionInitializer<WELTADOR10DatabaseConnectorConfiguration, WELTADORRuntimeConfiguration, IDbConnection>()
                .Connect(connectionFactory, configuration, runtimeConfig, executeInTransaction);
        }
    }
}
