// Stand-in: the part of the Flow server that runs connectors, which is in no folder. It initializes the
// connectors a connector package (014) configures, parses a workflow's connector task (093's
// ConnectorTask.CommandElement) with the connector its instance name names, and executes it.
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace FlowConnectorHost;

public class ConnectorHost
{
    private readonly Dictionary<string, IFlowConnector> connectors = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Each connector is made from its assembly and class name and given its own private storage.
    /// </summary>
    public ConnectorHost(FlowConnectorPackage package)
    {
        foreach (var configuration in package.ConnectorConfigurations)
        {
            var connector = (IFlowConnector)Activator.CreateInstance(configuration.AssemblyName, configuration.ClassName).Unwrap();
            connector.Initialize(configuration.Settings, new FlowConnectorPrivateStorage(connector), configuration.ConnectorInstanceName, null);
            connectors.Add(configuration.ConnectorInstanceName, connector);
        }
    }

    public IFlowConnector this[string instanceName] => connectors[instanceName];

    public async Task<Trinket> Execute(ConnectorTask task, IReadOnlyDictionary<string, Trinket> input, string user = null, string password = null,
        IEnumerable<ITaskAuthorization> authorizations = null)
    {
        var connectorTask = connectors[task.ConnectorInstanceName].ParseTask(task.CommandElement);
        var packingKit = new PackingKit(null, new JsonDotNetWriter(), null, FlowEngineTypeConverters.DefaultResolver);
        using var measurement = new TimeMeasurement(null);
        return await connectorTask.Execute(input, user, password, authorizations ?? Enumerable.Empty<ITaskAuthorization>(), new InMemoryTreasurer(),
            packingKit, TableTrinketFactory.StoreInMemoryFactory(), measurement);
    }
}

public static class Program
{
    /// <summary>
    /// FlowConnectorHost &lt;package&gt; &lt;connector instance&gt; &lt;task.xml&gt; [name=value ...]: runs the task
    /// with the given text inputs and prints its result.
    /// </summary>
    public static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: FlowConnectorHost <package> <connector instance> <task.xml> [name=value ...]");
            return 2;
        }
        var host = new ConnectorHost(new FlowConnectorPackage(new FileInfo(args[0])));
        var task = new ConnectorTask(Guid.NewGuid().ToString(), XElement.Load(args[2]), args[1], "result");
        var input = args.Skip(3).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => (Trinket)new StringTrinket(a[1]));
        try
        {
            Console.WriteLine(host.Execute(task, input).GetAwaiter().GetResult());
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }
}
