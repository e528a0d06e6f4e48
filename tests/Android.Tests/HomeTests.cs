using Android.App;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Android.Tests;

public class HomeTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    /// <summary>A one-screen workflow: a name to type, then Send ends it.</summary>
    public static FlowWorkflow Form(string title)
    {
        var workflow = new FlowWorkflow(title, false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges));
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null);
        workflow.PublicProperties = [new PublicPropertyTemplate("name", new VariableUsage(WorkflowVariable.VariableType.Simple, ["name"]))];
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, end, true, false));
        return workflow;
    }

    [Fact]
    public async Task HomeListsTheWorkflowAndClickingItStartsIt()
    {
        await server.Publish(Form("Form"));
        var home = LoginTests.LogIn(server.Address);
        App.Until(() => App.Text(home, "Form") != null);
        Looper.Run(() =>
        {
            View row = App.Text(home, "Form");
            while (row != null && !row.HasOnClickListeners) row = row.Parent as View;
            row.PerformClick();
        });
        App.Until(() => Platform.Top is ExecutionActivity);
        Platform.Idle();
        Assert.Empty(App.Crashes);
    }
}
