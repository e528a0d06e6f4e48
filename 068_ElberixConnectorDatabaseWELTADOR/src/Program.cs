/*
 * Entry point: passes the arguments to the service core, which starts the host with Startup and
 * both store contexts.
 */
using Elberix.Connector.Database.WELTADOR9.DbContext;
using Elberix.Connector.Service.Core;

namespace Elberix.Connector.Database.WELTADOR9;

public class Program
{
    public static void Main(string[] args)
    {
        Infrastructure.StartConnectorService<Startup, DatabaseConnectorDbContext, DatabaseConnectorSqliteDbContext>(args);
    }
}
