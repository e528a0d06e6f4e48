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

    [Fact]
    public async Task StartsAWorkflowAndFillsItsStepToTheEnd()
    {
        var workflow = new FlowWorkflow("Form", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges),
            new NumericInputItemTemplate("amount", Text("Amount"), null, false, ReloadMergeStrategy.KeepMyChanges));
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null);
        workflow.PublicProperties = new[] { "name", "amount" }
            .Select(v => new PublicPropertyTemplate(v, new VariableUsage(WorkflowVariable.VariableType.Simple, [v]))).ToList();
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, end, true, false));
        await server.Publish(workflow);
        await SignIn();

        await Injector.ProcessStartPortalRequest(workflow.Identity, null, null, null, null, null, null);
        var jobId = Guid.Parse(Uri.Uri.Split('/').Last());
        Render<MudBlazor.MudPopoverProvider>();
        var page = Render<ExecutionPage>(p => p.Add(e => e.ExecutionId, jobId));
        // The step's rows load when their end marker comes into view, which the page's script reports.
        var rows = page.WaitForComponent<InfiniteScroll<RowViewModel>>(TimeSpan.FromSeconds(20));
        await rows.InvokeAsync(() => rows.Instance.LoadMoreItems());
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("input").Count), TimeSpan.FromSeconds(20));
        page.FindAll("input")[0].Input("Ada");
        page.FindAll("input")[1].Input("42");
        page.FindAll("button").First(b => b.TextContent.Contains("Send")).Click();

        page.WaitForAssertion(() => Assert.Contains(server.State.Events, e => e.Kind == "RegisterEndWorkflowEvent" && e.Body.Contains("Ada") && e.Body.Contains("42")),
            TimeSpan.FromSeconds(20));
        await DisposeAsync();
    }
}
