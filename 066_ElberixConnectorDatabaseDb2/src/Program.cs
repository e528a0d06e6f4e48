/*
 * Starts the connector service through the core Infrastructure helper. It names Startup and both
 * context types so either database can be used, and adds a required uisettings.json that reloads
 * when it changes.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Database.Db2.DbContext;

namespace Elberix.Connector.Database.Db2
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Infrastructure.StartConnectorService<Startup, DatabaseConnectorDbContext, DatabaseConnectorSqliteDbContext>(
                args, ConfigureAppConfiguration);
        }

        static void ConfigureAppConfiguration(HostBuilderContext host, IConfigurationBuilder builder)
        {
            builder.AddJsonFile("uisettings.json", optional: false, reloadOnChange: true);
        }
    }
}
