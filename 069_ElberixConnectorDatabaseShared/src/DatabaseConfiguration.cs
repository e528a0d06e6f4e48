/*
 * Declares the base configuration for database connectors and a reflection-based factory. The
 * database type picks a generic factory, which is closed over its connection type and constructed
 * with the connection string.
 */
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Shared;
using System;
using System.Data;

#pragma warning disable 1591

namespace Elberix.Connector.Database.Shared
{
    public abstract class DatabaseConnectorConfiguration : IConnectorConfiguration
    {
        public abstract bool IsMultiConnection { get; }
    }

    public static class AutoConnectionFactory
    {
        public static object CreateConnection(DatabaseType databaseType, string connectionString)
            => Activator.CreateInstance(DatabaseTypeConnectionExtension.ConnectionFactoryFromType(databaseType).MakeGenericType(DatabaseTypeConnectionExtension.ConnectionTypeFromType(databaseType)), connectionString);
    }
}
