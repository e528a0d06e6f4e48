/*
 * Makes a connection from a stored configuration and a request's runtime settings; out TConnection
 * lets a factory of a derived connection type pass as one of IDbConnection.
 */
using Elberix.Connector.Shared;
using System.Data;

namespace Elberix.Connector.Database.Shared
{
    public interface IConnectionFactory<in TConfiguration, in TRuntimeConfig, out TConnection>
        where TConfiguration : IConnectorConfiguration
        where TConnection : IDbConnection
    {
        TConnection CreateConnection(TConfiguration configuration, TRuntimeConfig runtimeConfiguration);
    }
}
