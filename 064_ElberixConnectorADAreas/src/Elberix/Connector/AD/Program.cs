using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.AD.DbContext;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Startup;

namespace Elberix.Connector.AD;

/// <summary>
/// This is the program, what more can be said.
/// </summary>
public class Program
{
    /// <summary>
    /// And this is the main entry point for the program.
    /// </summary>
    /// <param name="args"></param>
    public static void Main(string[] args)
    {
        // Both contexts are passed here, and Startup picks one of them by the configured database
        // type.
        Infrastructure.StartConnectorService<Startup, ADConnectorDbContext, ADConnectorSqliteDbContext>(
            args
            , ConfigureAppConfiguration
            );

    }
    /// <summary>
    /// We need to specify this file if we want to make use of a GUI
    /// </summary>
    private static void ConfigureAppConfiguration(HostBuilderContext host, IConfigurationBuilder builder)
    {
        // This file is not optional, so startup fails if uisettings.json is missing. Changes to it
        // are reloaded while the service runs.
        builder.AddJsonFile("uisettings.json", false, true);
    }

}
