using IBM.Data.DB2.iSeries;
using Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Execution;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Model
{
    /// <summary>Unopened DB2 for i connections for a configuration and a request.</summary>
    public class ConnectionFactory
    {
        public iDB2Connection CreateConnection(Db2ISeriesConnectorConfiguration configuration, DB2iSeriesDatabaseRuntimeConfiguration runtimeConfig)
        {
            // The request's credentials replace the configured ones only when given.
            var user = string.IsNullOrEmpty(runtimeConfig.User) ? configuration.Username : runtimeConfig.User;
            var password = string.IsNullOrEmpty(runtimeConfig.Password) ? configuration.Password : runtimeConfig.Password;
            return new iDB2Connection($"DataSource={configuration.HostName};UserID={user};Password={password};Database={configuration.DatabaseName}");
        }
    }
}
