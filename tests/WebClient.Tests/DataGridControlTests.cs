/*
 * Publishes a one-lane workflow whose step shows a grid over a two-row table and signs in. It
 * starts the workflow through the injector and renders the execution page for the id taken from
 * the last segment of the navigated URI. After loading the grid rows and waiting for two table
 * rows, it clicks the first cell of the first row. The test passes as long as that click throws
 * nothing.
 */
using ExecutionPage = ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Execution;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Components;

namespace WebClient.Tests;

public class DataGridControlTests(Server server) : WebClientContext(server), IClassFixture<Server>
{
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    [Fact]
    public async Task AClickOnACellOfTheSelectionColumnIsTaken()
    {
        var workflow = new FlowWorkflow("Pick", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var column = Guid.NewGuid();
        // Splitting 'red,green' at ',' gives a two-row table, hence the two tbody rows awaited
        // below.
        var colors = new AssignmentStep(workflow, new Assignment("colors", new TemplateString("{Split('red,green', ',')}")));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new GridItemTemplate("rows", Text("Rows"), new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]),
                [new TextColumnTemplate(column, "value", Text("Color"), true, new VariableUsage(WorkflowVariable.VariableType.Simple, ["value"]),
                    TemplateString.Empty, GridColumnSize.Medium, true, true, GridColumnSizeMode.Clip, TemplateString.Empty, false, ReloadMergeStrategy.KeepMyChanges)],
                [column], [], [], false, false, false, true, false, false, TemplateString.Empty, GridRowHeight.Medium, ReloadMergeStrategy.KeepMyChanges, null));
        start.Connection = new Connection(colors);
        colors.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, new EndStep(workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        await server.Publish(workflow);
        await SignIn();

        await Injector.ProcessStartPortalRequest(workflow.Identity, null, null, null, null, null, null);
        // Rendered first so that MudBlazor's popovers on the page have a provider.
        Render<MudBlazor.MudPopoverProvider>();
        // The last URI segment must parse as a Guid; otherwise Guid.Parse throws before anything
        // renders.
        var page = Render<ExecutionPage>(p => p.Add(e => e.ExecutionId, Guid.Parse(Uri.Uri.Split('/').Last())));
        var rows = page.WaitForComponent<InfiniteScroll<RowViewModel>>(TimeSpan.FromSeconds(20));
        // Loads the first rows by calling the component on its dispatcher, which the scroll marker
        // would otherwise trigger.
        await rows.InvokeAsync(() => rows.Instance.LoadMoreItems());
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count), TimeSpan.FromSeconds(20));

        // The first column is the single selection's; its cell has no detail column to focus.
        page.FindAll("tbody tr")[0].QuerySelector("td").Click();
        // Disposed at the end so the rendered components and sign-in do not outlive the test.
        await DisposeAsync();
    }
}
