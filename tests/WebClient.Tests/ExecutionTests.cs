/*
 * Form builds a one-lane workflow. An assignment makes a three-row colors table, and a user step
 * asks for text, a number, a date and a list choice, and shows a grid over that table. A second
 * assignment copies the chosen color and the grid's first row before the end, and five variables
 * are published. The test publishes and starts the workflow, renders the execution page, fills
 * every control and presses Send. It then waits for an end event whose body holds all the entered
 * values.
 */
using ExecutionPage = ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Execution;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Components;

namespace WebClient.Tests;

public class ExecutionTests(Server server) : WebClientContext(server), IClassFixture<Server>
{
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    /// <summary>A form with text, number, date, inline list and grid controls; its end event holds what was entered.</summary>
    internal static FlowWorkflow Form()
    {
        var workflow = new FlowWorkflow("Form", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var column = Guid.NewGuid();
        // Splitting 'red,green,blue' at ',' gives three rows, each with a value column read as
        // {value} by the list and the grid.
        var colors = new AssignmentStep(workflow, new Assignment("colors", new TemplateString("{Split('red,green,blue', ',')}")));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges),
            new NumericInputItemTemplate("amount", Text("Amount"), null, false, ReloadMergeStrategy.KeepMyChanges),
            new DatePickerItemTemplate("day", Text("Day"), null, false, ReloadMergeStrategy.KeepMyChanges),
            new ListSelectionItemTemplate("color", new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]), false, ListSelectionInlineOption.Open,
                new ListRowTemplate(Text("{value}"), Text(""), TemplateString.Empty, TemplateString.Empty, Text("")), false, TemplateString.Empty, TemplateString.Empty, Text("Color"), false, [], false,
                ReloadMergeStrategy.KeepMyChanges),
            new GridItemTemplate("rows", Text("Rows"), new VariableUsage(WorkflowVariable.VariableType.Table, ["colors"]),
                [new TextColumnTemplate(column, "value", Text("Color"), true, new VariableUsage(WorkflowVariable.VariableType.Simple, ["value"]),
                    TemplateString.Empty, GridColumnSize.Medium, true, true, GridColumnSizeMode.Clip, TemplateString.Empty, false, ReloadMergeStrategy.KeepMyChanges)],
                [column], [], [], false, false, false, false, false, false, TemplateString.Empty, ElbeRix.Flow.Engine.Model.UI.GridRowHeight.Medium, ReloadMergeStrategy.KeepMyChanges, null));
        // picked takes the chosen list row's value and firstRow the grid's first row, red, which
        // the final assertion expects.
        var picked = new AssignmentStep(workflow, [new Assignment("picked", new TemplateString("{color.value}")),
            new Assignment("firstRow", new TemplateString("{First(rows).value}"))], []);
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null);
        // Each published name maps one-to-one to a simple variable; the final assertion searches
        // the end event's body for their values.
        workflow.PublicProperties = new[] { "name", "amount", "day", "picked", "firstRow" }
            .Select(v => new PublicPropertyTemplate(v, new VariableUsage(WorkflowVariable.VariableType.Simple, [v]))).ToList();
        start.Connection = new Connection(colors);
        colors.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, picked, true, false));
        picked.Connection = new Connection(end);
        return workflow;
    }

    [Fact]
    public async Task StartsAWorkflowAndFillsItsStepToTheEnd()
    {
        var workflow = Form();
        await server.Publish(workflow);
        await SignIn();

        await Injector.ProcessStartPortalRequest(workflow.Identity, null, null, null, null, null, null);
        // The start request has navigated to the execution's URI, and its last segment is the id.
        var jobId = Guid.Parse(Uri.Uri.Split('/').Last());
        Render<MudBlazor.MudPopoverProvider>();
        var page = Render<ExecutionPage>(p => p.Add(e => e.ExecutionId, jobId));
        // The step's rows load when their end marker comes into view, which the page's script reports.
        var rows = page.WaitForComponent<InfiniteScroll<RowViewModel>>(TimeSpan.FromSeconds(20));
        await rows.InvokeAsync(() => rows.Instance.LoadMoreItems());
        // Waits for eight inputs; the indices below assume name comes first and amount second.
        page.WaitForAssertion(() => Assert.Equal(8, page.FindAll("input").Count), TimeSpan.FromSeconds(20));
        page.FindAll("input")[0].Input("Ada");
        page.FindAll("input")[1].Input("42");
        // The picker takes the date as month/day/year, and the end event is expected to carry it
        // as 2026-12-24.
        page.Find(".mud-picker input").Change("12/24/2026");
        var list = page.FindComponent<InfiniteScroll<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen.ListSelectionFullscreenItemViewModel>>();
        // The inline list pages its rows through its own infinite scroll, so they are loaded
        // separately from the step's rows.
        await list.InvokeAsync(() => list.Instance.LoadMoreItems());
        page.WaitForElements(".listSelectionContainer button").First(b => b.TextContent.Contains("green")).Click();
        page.FindAll("button").First(b => b.TextContent.Contains("Send")).Click();

        // red reaches the body only through firstRow, so this also shows that the grid's rows were
        // read.
        page.WaitForAssertion(() => Assert.Contains(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.Body.Contains("Ada") && e.Body.Contains("42")
            && e.Body.Contains("2026-12-24") && e.Body.Contains("green") && e.Body.Contains("red")),
            TimeSpan.FromSeconds(20));
        // Disposed at the end, as in the other page tests.
        await DisposeAsync();
    }
}
