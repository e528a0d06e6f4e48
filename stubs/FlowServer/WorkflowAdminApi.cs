// Stand-in for the Flow server (part of stubs/FlowServer): the workflow administration calls that a
// connector service's workflow import (074) makes. The workflows of --WorkflowFolder are the server
// objects: one per workflow identity, each of its files a published version (numbered oldest first,
// the newest active). A version's connector tasks are the file beside it named {file}.tasks (a
// ConnectorTaskCollection saved like the workflow; without it the version has none). The connector
// configurations are those the connector services reported (configurationchanged).
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using Elberix.Connector.Shared.Configuration;

public partial class FlowServerState
{
    /// <summary>The folder's workflow files with their workflows, oldest first.</summary>
    private List<(FileInfo File, Workflow Workflow, string Text)> WorkflowFiles() =>
        Directory.Exists(WorkflowFolder)
            ? new DirectoryInfo(WorkflowFolder).GetFiles("*.json").OrderBy(f => f.LastWriteTimeUtc).Zip(Workflows(), (f, w) => (f, w.Workflow, w.Text)).ToList()
            : new();

    public object HandleWorkflowAdmin(string apiMethod, FlowCall call) => apiMethod switch
    {
        // The server objects, their versions' data and the connector configurations: AdminApi.Workflows.cs and
        // AdminApi.Connectors.cs, which add what the admin client keeps to these.
        "GetSerializedTasks" => WithSitting(call, _ => WithVersion(call["WORKFLOW_VERSION"], v => Ok(new PackedContent(SerializedTasks(v.File))))),
        _ => null
    };

    private object WithVersion(string version, Func<(FileInfo File, Workflow Workflow, string Text), object> then) =>
        WorkflowFiles().FirstOrDefault(w => w.Workflow.Version == ParseGuid(version)) is { Workflow: not null } found
            ? then(found)
            : Refuse(FlowServerFailureReason.WorkflowDoesntExist, $"No workflow version '{version}'.");

    private List<SharedFlowServerObject> ServerObjects() => WorkflowFiles().GroupBy(w => w.Workflow.Identity).Select(g =>
    {
        var newest = g.Last();
        var type = newest.Workflow.DefaultLane.IsMachineLane ? ServerObjectType.Machine : ServerObjectType.User;
        var serverObject = new SharedFlowServerObject(g.Key, newest.Workflow.WorkflowName, Guid.Empty, type)
        {
            TotalVersionCount = g.Count(),
            Versions = g.Select((w, i) => new SharedFlowServerObjectVersion
            {
                VersionIdentifier = w.Workflow.Version,
                ServerObjectIdentifier = g.Key,
                VersionNumber = i + 1,
                CheckInTime = w.File.LastWriteTimeUtc,
                CheckInUser = "",
                IsActiveVersion = w.File == newest.File,
                State = ServerObjectVersionState.Published
            }).ToList()
        };
        serverObject.MetaData.ApplicationMetaData[ApplicationMetaDataKeys.PUBLISHED_DATE] = newest.File.LastWriteTimeUtc.ToString("o");
        return serverObject;
    }).ToList();

    /// <summary>The tasks file beside the workflow file, led by the '@' of the manual-converter format; else no tasks.</summary>
    private static string SerializedTasks(FileInfo workflowFile)
    {
        var tasks = Path.ChangeExtension(workflowFile.FullName, ".tasks");
        if (File.Exists(tasks))
            return "@" + File.ReadAllText(tasks);
        var context = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        return "@" + context.Writer.WriteManual(new ConnectorTaskCollection(), context).AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The newest state of each configuration the connector services reported, unless deleted.</summary>
    private List<SharedConnectorConfiguration> ConnectorConfigurations() => ConfigurationChanges
        .Where(c => c.RawConfiguration != null).GroupBy(c => c.RawConfiguration.Id).Select(g => g.Last())
        .Where(c => c.Change is not (ConfigurationChange.Delete or ConfigurationChange.Deleted))
        .Select(c => new SharedConnectorConfiguration
        {
            Id = c.RawConfiguration.Id,
            Name = c.RawConfiguration.Name,
            Species = c.RawConfiguration.Species,
            Tags = c.RawConfiguration.Tags,
            ConnectorService = c.RawConfiguration.ConnectorServiceId
        }).ToList();
}
