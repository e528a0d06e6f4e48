/*
 * Entry point: hands the arguments to the service core, which starts the host with Startup and
 * both store contexts.
 */
using Elberix.Connector.Database.WELTADOR10.DbContext;
using Elberix.Connector.Service.Core;

namespace Elberix.Connector.Database.WELTADOR10;

public class Program
{
    public static void Main(string[] args)
    {
        Infrastructure.StartConnectorService<Startup, DatabaseConnectorDbContext, DatabaseConnectorSqliteDbContext>(args);
    }
}
