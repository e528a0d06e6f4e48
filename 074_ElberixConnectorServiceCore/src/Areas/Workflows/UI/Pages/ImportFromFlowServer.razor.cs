/*
 * Runs a four-step Blazor wizard that copies a workflow version from a remote flow server into the
 * local workflow repository. On load it builds the server list from partners tagged "FlowServer"
 * and reads the workflows already stored. Picking a server logs in through AuthorizeClient and
 * lists its published workflows. Picking a workflow and then a version leads to
 * ImportWorkflowVersion, which downloads and checks the workflow, its tasks and its version data
 * before storing them. The selected* fields decide which steps are enabled, stepIndex decides
 * which step is shown, and the cached httpClient holds the login for one server at a time.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Workflows.UI.Model;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;
using Radzen;
using Radzen.Blazor;

namespace Elberix.Connector.Service.Core.Areas.Workflows.UI.Pages;
using FlowServer = Elberix.Connector.Service.Core.Areas.FlowServer.Model.FlowServer;

/// <summary>
/// The page builds its markup by hand in BuildRenderTree and the Build*Step methods instead of from
/// a Razor template, so every visible element comes from the code below.
/// </summary>
[Route("/areas/workflows/importfromflowserver")]
public class ImportFromFlowServer: ComponentBase
{
    /// <summary>
    /// Stays null until OnParametersSetAsync finishes, and BuildFlowServerStep shows a loading
    /// message while it is null.
    /// </summary>
    private List<FlowServer>                   flowServers;
    /// <summary>
    /// Lists bound to each grid's Value and ValueChanged; the wizard logic reads the single
    /// selected* fields set by the RowSelect handlers, not these lists.
    /// </summary>
    private IList<FlowServer>                  selectedFlowServers;
    private IList<MachineWorkflow>             selectedMachineWorkflows;
    private IList<MachineWorkflowVersion>      selectedMachineWorkflowVersions;
    /// <summary>
    /// Holds a client logged in to one server; it is only reused when httpClientFlowServer is the
    /// server being asked for.
    /// </summary>
    private HttpClient                         httpClient;
    private FlowServer                         httpClientFlowServer;
    /// <summary>
    /// Null until the first successful listing, then replaced as a whole on each successful
    /// ListWorkflows; ImportWorkflowVersion removes workflows whose versions have all been
    /// imported.
    /// </summary>
    private List<MachineWorkflow>              machineWorkflows;
    /// <summary>
    /// Read in OnParametersSetAsync and used by ListWorkflows to hide versions whose identifier
    /// matches a stored workflow Id.
    /// </summary>
    private List<DBModel.Workflow>             alreadyImportedWfs;
    /// <summary>
    /// Index of the visible wizard step, 0 to 3, matching the order of the step items in
    /// BuildSteps.
    /// </summary>
    private int                                stepIndex;
    private RadzenDataGrid<FlowServer>         configurationsGrid;
    private RadzenDataGrid<MachineWorkflow>    machineWorkflowGrid;
    private RadzenDataGrid<MachineWorkflowVersion> workflowVersionGrid;
    /// <summary>
    /// Its token is passed to each repository and HTTP call this page makes.
    /// </summary>
    private readonly CancellationTokenSource cts = new();
    /// <summary>
    /// Null disables the step that follows it; the RowSelect handlers clear the lower selections
    /// when a higher one changes.
    /// </summary>
    private          FlowServer              selectedFlowServer;
    private          MachineWorkflow         selectedMachineWorkflow;
    private          MachineWorkflowVersion  selectedMachineWorkflowVersion;

    [Inject]
    private IPartnerManagementQueueService PartnerManagementQueueService { get; set; }

    [Inject]
    private IHttpClientFactory HttpClientFactory { get; set; }

    [Inject]
    private IWorkflowRepository WorkflowRepository { get; set; }

    [Inject]
    private DialogService DialogService { get; set; }

    /// <summary>
    /// Runs each time parameters are set, so the server list and the imported workflows are read
    /// again each time.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Only partners with a tag whose text is exactly "FlowServer" are kept. The login data
        // comes from the first UsernameAuthorization; with none, User becomes "" and an empty
        // ProtectedValue is converted to the Password string.
        flowServers = (await PartnerManagementQueueService.ListPartners(cts.Token))
            .Where(p => p.Tags != null && p.Tags.Any(s => s.Tag == "FlowServer")).Select(p => new FlowServer
            {
                Id       = p.Id,
                Name     = p.Name,
                Url      = p.HttpPoll.RegistrationUrl,
                Version  = p.Version,
                User     = p.HttpPoll.Authorizations.OfType<UsernameAuthorization>().FirstOrDefault()?.User ?? "",
                Password = (string)(p.HttpPoll.Authorizations.OfType<UsernameAuthorization>().FirstOrDefault()?.Password ?? (ProtectedValue)"")
            }).ToList();

        // Loaded once here; ListWorkflows and ImportWorkflowVersion do not reload it.
        alreadyImportedWfs = await WorkflowRepository.GetAllWorkflows(cts.Token);
    }

    /// <summary>
    /// Its Species is the only connector type that ImportWorkflowVersion accepts for a workflow's
    /// tasks.
    /// </summary>
    [Inject]
    private IConnectorServiceInformation connectorServiceInformation { get; set; }

    /// <summary>
    /// Returns false, with the error shown, when the login fails.
    /// </summary>
    private async Task<bool> AuthorizeClient(FlowServer flowServer)
    {
        // The client is created and logged in lazily on first use, then kept while the same server
        // is used. Later calls for that server skip the login.
        if (httpClient != null && httpClientFlowServer == flowServer)
        {
            // Cache hit: no request is sent and the SITTING_KEY header from the first login is
            // reused.
            return true;
        }

        // A fresh client starts with empty default headers, so a key from another server's login
        // is not carried over.
        httpClient = HttpClientFactory.CreateClient();

        // The password goes in a JSON body under FlowPassword, and a null password is sent as an
        // empty string.
        var httpContent = new StringContent(JsonSerializer.Serialize(new { FlowPassword = flowServer.Password ?? "" }), Encoding.UTF8, "application/json");
        // Constructing the Uri throws for a LoginUrl that is not a well-formed absolute URI, which
        // ends the login before any request is sent.
        var u = new Uri(flowServer.LoginUrl);

        // The user name is appended to the query as it stands, together with fixed device
        // parameters.
        var response = await httpClient.PostAsync(flowServer.LoginUrl + "?USER_NAME=" + flowServer.User + "&OPERATING_SYSTEM=5&DEVICE_NAME=1&DEVICE_ID=5", httpContent, cts.Token);

        if (!response.IsSuccessStatusCode)
        {
            // Clearing the client makes the cache check fail, so the next call for any server
            // tries the login again.
            httpClient = null;
            await DialogService.Alert("Failed to log in to flow server. " + response.StatusCode + " " + response.ReasonPhrase, "Error", new AlertOptions
            {
                CloseDialogOnEsc = true,
                OkButtonText     = "Abort"
            });

            return false;
        }

        // The null-forgiving operator only silences the compiler; a body of JSON null would make
        // the indexing below throw.
        var result     = (await response.Content.ReadFromJsonAsync<JsonNode>())!;
        // Expects Result.SittingKey in the login response; if either property is missing, the
        // indexing throws.
        var sittingKey = result["Result"]["SittingKey"].ToString();

        // The sitting key from the login response is sent as the SITTING_KEY header on every later
        // request made through this client. This runs when a client is created for a server. If
        // the login response is not successful, the client is discarded and an error is shown.
        httpClient.DefaultRequestHeaders.Add("SITTING_KEY", sittingKey);
        // Recording the server here is what lets the check at the top reuse this client.
        httpClientFlowServer = flowServer;
        return true;
    }

    /// <summary>
    /// Logs in if needed, fetches the server objects and rebuilds machineWorkflows from the
    /// published workflows that still have importable versions.
    /// </summary>
    private async Task ListWorkflows(FlowServer flowServer)
    {
        if (!await AuthorizeClient(flowServer))
        {
            // A failed login has already shown its alert, so the method just leaves
            // machineWorkflows as it was.
            return;
        }

        // Server requests use flowServer.Url, taken from the partner's RegistrationUrl, while only
        // the login uses LoginUrl.
        var response = await httpClient.GetAsync(flowServer.Url
                                                     + "/WorkflowAdminGetServerObjects", cts.Token);

        // A failed listing shows no message and leaves machineWorkflows unchanged; if it was still
        // null, the workflow step keeps showing its loading text.
        if (!response.IsSuccessStatusCode)
        {
            return;
        }

        var result = (await response.Content.ReadFromJsonAsync<JsonNode>())!;

        var serverObjects = result["Result"].AsArray();

        var filteredResults = new List<JsonNode>();

        foreach (var so in serverObjects)
        {
            // Keeps an object only if its type is Workflow and its ApplicationMetaData has a
            // PublishedDate key, so unpublished workflows never appear. An object without MetaData
            // or ApplicationMetaData makes this line throw.
            if (so["MetaData"]["Type"].GetValue<int>() == (int)FlowServerWorkflowType.Workflow
                && so["MetaData"]["ApplicationMetaData"].AsObject().ContainsKey("PublishedDate"))
            {
                filteredResults.Add(so);
            }
        }

        // The list is replaced only after a successful response, so a failed call keeps the old
        // rows.
        machineWorkflows = new();

        foreach (var filteredResult in filteredResults)
        {
            var versions = filteredResult["Versions"];

            // Server objects without a Versions property are skipped completely.
            if (versions != null)
            {
                var machineWorkflow = new MachineWorkflow
                {
                    Name              = filteredResult["MetaData"]["Name"].ToString(),
                    PublishedDate     = filteredResult["MetaData"]["ApplicationMetaData"]["PublishedDate"].ToString(),
                    TotalVersionCount = filteredResult["TotalVersionCount"].GetValue<int>()
                };
                var jsonArray = versions.AsArray();

                // Only versions in the Activated state are kept; a version with no State yields
                // null, fails the comparison and is skipped.
                foreach (var version in jsonArray.Where(v => v["State"]?.GetValue<int>() == (int)FlowServerWorkflowState.Activated))
                {
                    var machineWorkflowVersion = new MachineWorkflowVersion
                    {
                        VersionNumber     = version["VersionNumber"].GetValue<int>(),
                        IsActiveVersion   = version["IsActiveVersion"].GetValue<bool>(),
                        CommitMessage     = version["CommittMessageOrNull"]?.ToString() ?? string.Empty,
                        VersionIdentifier = version["VersionIdentifier"].ToString(),
                        CheckInTime       = version["CheckInTime"].ToString(),
                        CheckInUser       = version["CheckInUser"].ToString()
                    };

                    // Versions with a negative number are dropped.
                    if (machineWorkflowVersion.VersionNumber >= 0)
                    {
                        // The identifier must parse as a GUID or Guid.Parse throws; it is compared
                        // with the same Guid that ImportWorkflowVersion stores as the workflow Id.
                        if (!alreadyImportedWfs.Any(d => d.Id == Guid.Parse(machineWorkflowVersion.VersionIdentifier)))
                        {
                            machineWorkflow.Versions.Add(machineWorkflowVersion);
                        }
                    }
                }

                // Example: a workflow with three activated versions, two of them already imported,
                // is listed with one version; with all three imported it is left out.
                if (machineWorkflow.Versions.Any())
                {
                    machineWorkflows.Add(machineWorkflow);
                }
            }
        }
    }

    /// <summary>
    /// Each download or check that fails shows an alert and returns before AddWorkflow, so nothing
    /// is stored for that version. It uses selectedFlowServer and selectedMachineWorkflow, so both
    /// must be set when it runs.
    /// </summary>
    private async Task ImportWorkflowVersion(MachineWorkflowVersion machineWorkflowVersion)
    {
        // Uses the current client when it is still logged in to selectedFlowServer, otherwise logs
        // in again first.
        if (!await AuthorizeClient(selectedFlowServer))
        {
            return;
        }

        var response = await httpClient.GetAsync(selectedFlowServer.Url
                                                     + "/GetSerializedWorkflow?WORKFLOW_VERSION=" +
                                                     machineWorkflowVersion.VersionIdentifier, cts.Token);

        if (!response.IsSuccessStatusCode)
        {
            await DialogService.Alert("Failed to download workflow. " + response.StatusCode + " " + response.ReasonPhrase, "Error", new AlertOptions
            {
                CloseDialogOnEsc = true,
                OkButtonText     = "Abort"
            });

            return;
        }

        var result = (await response.Content.ReadFromJsonAsync<JsonNode>())!;

        // The raw serialized text is kept; it is unpacked below only for checking and is stored
        // unchanged.
        var workflowContent = result["Result"]["Data"].ToString();

        // The formatter resolves serialized types by reflection over the assembly that defines
        // Workflow.
        var formatter =
            new ReflectionFormatter(new[] { typeof(Workflow).Assembly });

        // The same packing context reads both the workflow and, further down, its task collection.
        var packingKit = new PackingKit(formatter, new JsonDotNetWriter(), new ReflectionTypeResolver(), FlowEngineTypeConverters.DefaultResolver);

        var packingContext = packingKit.CreatePackingContext();

        var workflow = await packingContext.ReadAndUnpackAsync<Workflow>(workflowContent);

        // AllSteps is searched for EndStep instances; the workflow is refused when there are none.
        var allEndSteps = workflow.AllSteps.OfType<EndStep>();

        if (!allEndSteps.Any())
        {
            await DialogService.Alert("Selected workflow version does not have an end step, and can therefore not be used", "Error", new AlertOptions
            {
                CloseDialogOnEsc = true,
                OkButtonText     = "Abort"
            });

            return;
        }

        // The connector configurations map each connector name to its species, which the task
        // check below needs.
        response = await httpClient.GetAsync(selectedFlowServer.Url
                                                 + "/BasicAdminGetConnectorConfigurations", cts.Token);

        if (!response.IsSuccessStatusCode)
        {
            await DialogService.Alert("Failed to download connector information. " + response.StatusCode + " " + response.ReasonPhrase, "Error", new AlertOptions
            {
                CloseDialogOnEsc = true,
                OkButtonText     = "Abort"
            });

            return;
        }

        var connectorInfosResult = (await response.Content.ReadFromJsonAsync<JsonNode>())!;

        // Held as a list, so a duplicate name is resolved by taking its first entry.
        var connectorInfos = new List<(string Name, string Species)>();

        foreach (var connectorInfosResultValue in connectorInfosResult["Result"].AsArray())
        {
            connectorInfos.Add((connectorInfosResultValue["Name"].ToString(), connectorInfosResultValue["Species"].ToString()));
        }

        var serializedTasksResponse = await httpClient.GetAsync(selectedFlowServer.Url
                                                                    + "/GetSerializedTasks?WORKFLOW_VERSION=" +
                                                                    machineWorkflowVersion.VersionIdentifier, cts.Token);

        if (!serializedTasksResponse.IsSuccessStatusCode)
        {
            await DialogService.Alert("Failed to download workflow tasks. " + serializedTasksResponse.StatusCode + " " + serializedTasksResponse.ReasonPhrase, "Error", new AlertOptions
            {
                CloseDialogOnEsc = true,
                OkButtonText     = "Abort"
            });

            return;
        }

        var tasksResult = (await serializedTasksResponse.Content.ReadFromJsonAsync<JsonNode>())!;

        var tasksData = tasksResult["Result"]["Data"].ToString();

        var connectorTasks = await packingContext.ReadAndUnpackAsync<ConnectorTaskCollection>(tasksData);

        foreach (var (_, value) in connectorTasks.ConnectorTasks)
        {
            // When no name matches, FirstOrDefault returns the default tuple, so Species is null
            // and marks an unknown connector.
            var connectorSpecies = connectorInfos.FirstOrDefault(t => t.Name == value.ConnectorInstanceName).Species;

            if (connectorSpecies == null)
            {
                await DialogService.Alert($"Selected workflow uses unknown connector '{value.ConnectorInstanceName}'. Workflow cannot be imported", "Error", new AlertOptions
                {
                    CloseDialogOnEsc = true,
                    OkButtonText     = "Abort"
                });

                return;
            }

            // Every task must use a connector of this service's species, and the first mismatch
            // ends the import. Example: with species X here, tasks on connectors of species X and
            // Y stop at the Y task.
            if (connectorServiceInformation.Species != connectorSpecies)
            {
                await DialogService.Alert(
                    $"Selected workflow uses connector of type '{connectorSpecies}'. Only machine steps using connector type '{connectorServiceInformation.Species}' can be used. Workflow cannot be imported",
                    "Error",
                    new AlertOptions
                    {
                        CloseDialogOnEsc = true,
                        OkButtonText     = "Abort"
                    });

                return;
            }
        }

        // Version data is fetched last, only after the workflow and all its tasks have passed
        // their checks.
        var versionStatisticsResponse = await httpClient.GetAsync(selectedFlowServer.Url
                                                                      + "/WorkflowAdminGetServerObjectVersionData?ADMIN_SERVER_OBJECT_VERSION_ID=" +
                                                                      machineWorkflowVersion.VersionIdentifier,
                                                                  cts.Token);

        if (!versionStatisticsResponse.IsSuccessStatusCode)
        {
            await DialogService.Alert("Failed to download workflow tasks. " + versionStatisticsResponse.StatusCode + " " + versionStatisticsResponse.ReasonPhrase, "Error", new AlertOptions
            {
                CloseDialogOnEsc = true,
                OkButtonText     = "Abort"
            });

            return;
        }

        var versionStatisticsContent = (await versionStatisticsResponse.Content.ReadFromJsonAsync<JsonNode>())!;

        // The Result node's text is stored: an object or array gives its JSON text, a string value
        // gives the string itself.
        var info = versionStatisticsContent["Result"].ToString();

        // The Guid parsed from VersionIdentifier becomes the stored Id, which is the value
        // ListWorkflows compares to hide imported versions.
        await WorkflowRepository.AddWorkflow(
            Guid.Parse(machineWorkflowVersion.VersionIdentifier),
            machineWorkflowVersion.VersionNumber,
            selectedFlowServer.Id,
            selectedMachineWorkflow.Name,
            workflowContent,
            tasksData,
            info,
            cts.Token);

        // Removing the version from the in-memory list hides it at once without listing the server
        // again.
        selectedMachineWorkflow.Versions.Remove(machineWorkflowVersion);
        selectedMachineWorkflowVersion = null;

        // When this was the workflow's last version, the workflow is dropped and the wizard goes
        // back to the workflow step; otherwise it stays on the version step with the version
        // selection cleared.
        if (!selectedMachineWorkflow.Versions.Any())
        {
            machineWorkflows.Remove(selectedMachineWorkflow);
            selectedMachineWorkflow = null;
            stepIndex               = 1;
        }
        else
        {
            stepIndex = 2;
        }

        // Re-renders before the alert so the grids already show the shortened lists while the
        // success dialog is open.
        await InvokeAsync(StateHasChanged);

        await DialogService.Alert("Workflow imported", "Success", new AlertOptions
        {
            OkButtonText             = "OK",
            CloseDialogOnEsc         = true,
            CloseDialogOnOverlayClick = true
        });
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor can diff renders; SelectedIndex and
    /// SelectedIndexChanged bind stepIndex both ways, so both the step header and the handlers can
    /// move it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h1>Import workflow from Flow server</h1>\r\n\r\n");
        builder.OpenComponent<RadzenSteps>(1);
        builder.AddComponentParameter(2, "SelectedIndex", stepIndex);
        builder.AddComponentParameter(3, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, value => { stepIndex = value; }));
        builder.AddAttribute(4, "Steps", (RenderFragment)BuildSteps);
        builder.CloseComponent();
    }

    /// <summary>
    /// The first step is always enabled, and each later step is disabled until the step before it
    /// has a selection.
    /// </summary>
    private void BuildSteps(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenStepsItem>(0);
        builder.AddComponentParameter(1, "Text", "Select Flow Server");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildFlowServerStep);
        builder.CloseComponent();

        builder.OpenComponent<RadzenStepsItem>(3);
        builder.AddComponentParameter(4, "Text", "Select workflow");
        builder.AddComponentParameter(5, "Disabled", selectedFlowServer == null);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildWorkflowStep);
        builder.CloseComponent();

        builder.OpenComponent<RadzenStepsItem>(7);
        builder.AddComponentParameter(8, "Text", "Select workflow version");
        builder.AddComponentParameter(9, "Disabled", selectedMachineWorkflow == null);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildWorkflowVersionStep);
        builder.CloseComponent();

        builder.OpenComponent<RadzenStepsItem>(11);
        builder.AddComponentParameter(12, "Text", "Import workflow");
        builder.AddComponentParameter(13, "Disabled", selectedMachineWorkflowVersion == null);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildImportStep);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the partner-based server list; clicking a row selects the server and lists its
    /// workflows through RowSelect.
    /// </summary>
    private void BuildFlowServerStep(RenderTreeBuilder builder)
    {
        if (flowServers == null)
        {
            builder.AddMarkupContent(0, "<p><em>Loading...</em></p>");
            return;
        }

        builder.OpenComponent<RadzenDataGrid<FlowServer>>(1);
        builder.AddComponentParameter(2, "AllowFiltering", true);
        builder.AddComponentParameter(3, "AllowPaging", true);
        builder.AddComponentParameter(4, "PageSize", 5);
        builder.AddComponentParameter(5, "AllowSorting", true);
        builder.AddComponentParameter(6, "SelectionMode", DataGridSelectionMode.Single);
        builder.AddComponentParameter(7, "RowSelect", EventCallback.Factory.Create<FlowServer>(this, RowSelect));
        builder.AddComponentParameter(8, "Data", flowServers);
        // A double-click only sets the server and moves to the workflow step; the listing itself
        // is done by RowSelect.
        builder.AddComponentParameter(9, "RowDoubleClick", EventCallback.Factory.Create<DataGridRowMouseEventArgs<FlowServer>>(this, FlowServerGridRowDoubleClick));
        builder.AddComponentParameter(10, "Value", selectedFlowServers);
        builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<IList<FlowServer>>(this, value => { selectedFlowServers = value; }));
        builder.AddAttribute(12, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<RadzenDataGridColumn<FlowServer>>(0);
            columns.AddComponentParameter(1, "Width", "50px");
            columns.AddComponentParameter(2, "Title", "#");
            columns.AddComponentParameter(3, "Frozen", true);
            columns.AddComponentParameter(4, "Filterable", false);
            columns.AddComponentParameter(5, "Sortable", false);
            columns.AddComponentParameter(6, "TextAlign", TextAlign.Center);
            columns.AddAttribute(7, "Template", (RenderFragment<FlowServer>)(data => content =>
            {
                // The row number is the position in flowServers plus one, not the position in the
                // sorted or filtered view; the third server in the list always shows 3.
                content.AddContent(0, flowServers.IndexOf(data) + 1);
            }));
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<FlowServer>>(8);
            columns.AddComponentParameter(9, "Property", "Name");
            columns.AddComponentParameter(10, "Title", "Name");
            columns.AddComponentParameter(11, "Frozen", false);
            columns.AddAttribute(12, "Template", (RenderFragment<FlowServer>)(config => content =>
            {
                content.OpenElement(0, "h5");
                content.AddAttribute(1, "class", "mt-1 mb-0");
                content.AddContent(2, config.Name);
                content.CloseElement();
                content.OpenElement(3, "p");
                content.AddAttribute(4, "class", "m-0");
                content.AddAttribute(5, "style", "font-size: 0.8em;");
                content.AddContent(6, config.Url);
                content.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<FlowServer>>(13);
            columns.AddComponentParameter(14, "Width", "150px");
            columns.AddComponentParameter(15, "Property", "Version");
            columns.AddComponentParameter(16, "Title", "Version");
            columns.CloseComponent();
        }));
        // Keeps a reference to the rendered grid in configurationsGrid.
        builder.AddComponentReferenceCapture(13, grid => configurationsGrid = (RadzenDataGrid<FlowServer>)grid);
        builder.CloseComponent();
    }

    /// <summary>
    /// While machineWorkflows is null, a loading line naming the selected server is shown instead
    /// of the grid.
    /// </summary>
    private void BuildWorkflowStep(RenderTreeBuilder builder)
    {
        if (machineWorkflows == null)
        {
            builder.OpenElement(0, "p");
            builder.OpenElement(1, "em");
            builder.AddContent(2, "Loading workflows from ");
            builder.AddContent(3, selectedFlowServer.Name);
            builder.AddContent(4, "...");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<RadzenDataGrid<MachineWorkflow>>(5);
        builder.AddComponentParameter(6, "AllowFiltering", true);
        builder.AddComponentParameter(7, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
        builder.AddComponentParameter(8, "FilterMode", FilterMode.Advanced);
        builder.AddComponentParameter(9, "AllowPaging", true);
        builder.AddComponentParameter(10, "PageSize", 10);
        builder.AddComponentParameter(11, "AllowSorting", true);
        builder.AddComponentParameter(12, "ShowPagingSummary", true);
        builder.AddComponentParameter(13, "AllowColumnPicking", false);
        builder.AddComponentParameter(14, "AllowColumnReorder", false);
        builder.AddComponentParameter(15, "SelectionMode", DataGridSelectionMode.Single);
        // Selecting a workflow only records it; its versions are already in the row object, so no
        // request is sent.
        builder.AddComponentParameter(16, "RowSelect", EventCallback.Factory.Create<MachineWorkflow>(this, RowSelect2));
        builder.AddComponentParameter(17, "RowDoubleClick", EventCallback.Factory.Create<DataGridRowMouseEventArgs<MachineWorkflow>>(this, MachineWorkflowGridRowDoubleClick));
        builder.AddComponentParameter(18, "Data", machineWorkflows);
        builder.AddComponentParameter(19, "Value", selectedMachineWorkflows);
        builder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<IList<MachineWorkflow>>(this, value => { selectedMachineWorkflows = value; }));
        builder.AddAttribute(21, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflow>>(0);
            columns.AddComponentParameter(1, "Width", "50px");
            columns.AddComponentParameter(2, "Title", "#");
            columns.AddComponentParameter(3, "Frozen", true);
            columns.AddComponentParameter(4, "Filterable", false);
            columns.AddComponentParameter(5, "Sortable", false);
            columns.AddComponentParameter(6, "TextAlign", TextAlign.Center);
            columns.AddAttribute(7, "Template", (RenderFragment<MachineWorkflow>)(data => content =>
            {
                // Numbered by position in machineWorkflows, which changes when an imported
                // workflow is removed.
                content.AddContent(0, machineWorkflows.IndexOf(data) + 1);
            }));
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflow>>(8);
            columns.AddComponentParameter(9, "Property", "Name");
            columns.AddComponentParameter(10, "Title", "Name");
            columns.AddComponentParameter(11, "Frozen", false);
            columns.AddAttribute(12, "Template", (RenderFragment<MachineWorkflow>)(config => content =>
            {
                content.OpenElement(0, "h5");
                content.AddAttribute(1, "class", "mt-1 mb-0");
                content.AddContent(2, config.Name);
                content.CloseElement();
                content.OpenElement(3, "p");
                content.AddAttribute(4, "class", "m-0");
                content.AddAttribute(5, "style", "font-size: 0.8em;");
                content.AddContent(6, config.PublishedDate);
                content.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflow>>(13);
            columns.AddComponentParameter(14, "Width", "150px");
            // Shows the server's total version count, which can exceed the number of versions
            // offered in the next step.
            columns.AddComponentParameter(15, "Property", "TotalVersionCount");
            columns.AddComponentParameter(16, "Title", "Num versions");
            columns.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(22, grid => machineWorkflowGrid = (RadzenDataGrid<MachineWorkflow>)grid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lists the versions of selectedMachineWorkflow, reading its Versions list directly, so this
    /// step needs a workflow to be selected.
    /// </summary>
    private void BuildWorkflowVersionStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenDataGrid<MachineWorkflowVersion>>(0);
        builder.AddComponentParameter(1, "AllowFiltering", true);
        builder.AddComponentParameter(2, "FilterCaseSensitivity", FilterCaseSensitivity.CaseInsensitive);
        builder.AddComponentParameter(3, "FilterMode", FilterMode.Advanced);
        builder.AddComponentParameter(4, "AllowPaging", true);
        builder.AddComponentParameter(5, "PageSize", 10);
        builder.AddComponentParameter(6, "AllowSorting", true);
        builder.AddComponentParameter(7, "ShowPagingSummary", true);
        builder.AddComponentParameter(8, "AllowColumnPicking", false);
        builder.AddComponentParameter(9, "AllowColumnReorder", false);
        builder.AddComponentParameter(10, "SelectionMode", DataGridSelectionMode.Single);
        builder.AddComponentParameter(11, "RowSelect", EventCallback.Factory.Create<MachineWorkflowVersion>(this, RowSelect3));
        builder.AddComponentParameter(12, "RowDoubleClick", EventCallback.Factory.Create<DataGridRowMouseEventArgs<MachineWorkflowVersion>>(this, MachineWorkflowVersionGridRowDoubleClick));
        // This is the same list ImportWorkflowVersion removes from, so an imported version is gone
        // after the next render.
        builder.AddComponentParameter(13, "Data", selectedMachineWorkflow.Versions);
        builder.AddComponentParameter(14, "Value", selectedMachineWorkflowVersions);
        builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<IList<MachineWorkflowVersion>>(this, value => { selectedMachineWorkflowVersions = value; }));
        builder.AddAttribute(16, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflowVersion>>(0);
            columns.AddComponentParameter(1, "Width", "100px");
            columns.AddComponentParameter(2, "Title", "Version number");
            columns.AddComponentParameter(3, "Frozen", true);
            columns.AddComponentParameter(4, "Filterable", true);
            columns.AddComponentParameter(5, "Sortable", true);
            columns.AddComponentParameter(6, "TextAlign", TextAlign.Center);
            columns.AddAttribute(7, "Template", (RenderFragment<MachineWorkflowVersion>)(config => content =>
            {
                content.AddContent(0, config.VersionNumber);
            }));
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflowVersion>>(8);
            columns.AddComponentParameter(9, "Title", "Checked in by user");
            columns.AddComponentParameter(10, "Frozen", false);
            columns.AddComponentParameter(11, "Width", "150px");
            columns.AddAttribute(12, "Template", (RenderFragment<MachineWorkflowVersion>)(config => content =>
            {
                content.OpenElement(0, "h5");
                content.AddAttribute(1, "class", "mt-1 mb-0");
                content.AddContent(2, config.CheckInUser);
                content.CloseElement();
                content.OpenElement(3, "p");
                content.AddAttribute(4, "class", "m-0");
                content.AddAttribute(5, "style", "font-size: 0.8em;");
                content.AddContent(6, config.CheckInTime);
                content.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflowVersion>>(13);
            columns.AddComponentParameter(14, "Width", "150px");
            columns.AddComponentParameter(15, "Property", "IsActiveVersion");
            columns.AddComponentParameter(16, "Title", "Is active version");
            columns.CloseComponent();

            columns.OpenComponent<RadzenDataGridColumn<MachineWorkflowVersion>>(17);
            columns.AddComponentParameter(18, "Width", "*");
            columns.AddComponentParameter(19, "Property", "CommitMessage");
            columns.AddComponentParameter(20, "Title", "Commit message");
            columns.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(17, grid => workflowVersionGrid = (RadzenDataGrid<MachineWorkflowVersion>)grid);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the workflow name and the button that starts the import.
    /// </summary>
    private void BuildImportStep(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RadzenPanel>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenElement(0, "h3");
            panel.AddContent(1, "Ready to import ");
            panel.AddContent(2, selectedMachineWorkflow.Name);
            panel.CloseElement();
            panel.OpenComponent<RadzenButton>(3);
            panel.AddComponentParameter(4, "ButtonStyle", ButtonStyle.Light);
            panel.AddComponentParameter(5, "Icon", "download");
            panel.AddComponentParameter(6, "Class", "m-1");
            // The lambda reads selectedMachineWorkflowVersion when the button is clicked, so the
            // version imported is the one selected at that moment.
            panel.AddComponentParameter(7, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ImportWorkflowVersion(selectedMachineWorkflowVersion)));
            panel.AddComponentParameter(8, "Text", "Import workflow");
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Choosing a different server clears the workflow and version selections so the later steps
    /// are disabled again.
    /// </summary>
    private async Task RowSelect(FlowServer partner)
    {
        if (selectedFlowServer != partner)
        {
            selectedMachineWorkflow        = null;
            selectedMachineWorkflowVersion = null;
        }

        selectedFlowServer = partner;

        // Lists again on every row select, even for the same server; the cached login is reused in
        // that case.
        await ListWorkflows(selectedFlowServer);
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Choosing a different workflow clears the version selection and so disables the import step.
    /// </summary>
    private async Task RowSelect2(MachineWorkflow machineWorkflow)
    {
        if (machineWorkflow != selectedMachineWorkflow)
        {
            selectedMachineWorkflowVersion = null;
        }

        selectedMachineWorkflow = machineWorkflow;

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Selecting a version enables the import step but does not switch to it.
    /// </summary>
    private async Task RowSelect3(MachineWorkflowVersion workflowVersion)
    {
        selectedMachineWorkflowVersion = workflowVersion;

        await InvokeAsync(StateHasChanged);
    }

    private async Task FlowServerGridRowDoubleClick(DataGridRowMouseEventArgs<FlowServer> obj)
    {
        selectedFlowServer = obj.Data;
        // Moves straight to the workflow step.
        stepIndex          = 1;
        await InvokeAsync(StateHasChanged);
    }

    private async Task MachineWorkflowGridRowDoubleClick(DataGridRowMouseEventArgs<MachineWorkflow> obj)
    {
        selectedMachineWorkflow = obj.Data;
        // Moves to the version step without clearing an earlier version selection.
        stepIndex               = 2;
        await InvokeAsync(StateHasChanged);
    }
    
    private async Task MachineWorkflowVersionGridRowDoubleClick(DataGridRowMouseEventArgs<MachineWorkflowVersion> obj)
    {
        selectedMachineWorkflowVersion = obj.Data;
        // Moves straight to the import step with this version selected.
        stepIndex                      = 3;
        await InvokeAsync(StateHasChanged);
    }
    
}
