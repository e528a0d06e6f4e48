/*
 * Entry point for the core connector service. It starts the shared infrastructure with the private
 * Startup and the SQL Server, SQLite and Postgres contexts, picked at runtime by DbKind.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Service.Core.Private;

namespace Elberix.Connector.Service.Core
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Infrastructure.StartConnectorService<Private.Startup, CoreConnectorDbContext, CoreConnectorSqliteDbContext, CoreConnectorPostgresDbContext>(args);
        }
    }
}
