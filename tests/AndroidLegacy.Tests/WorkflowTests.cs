using Android.App;
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Android.Views;

namespace AndroidLegacy.Tests;

public class WorkflowTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public void StartsAPublishedWorkflowByTappingItsRowAndEndsItOnTheServerWithTheValueEntered()
    {
        File.WriteAllText(Path.Combine(server.Workflows, "Greeting.json"), """
            {"Guid":"6f7c1d1e-5b0a-4c2e-9a51-0d8e2b7f4a10","Name":{"en":"Greeting"},"AutoLoop":false,"PublicVariableDefinitions":[],
             "Steps":[{"$type":"ElbeRix.Workflow.Steps.UserStep","Name":"Name","Controls":[
               {"$type":"ElbeRix.Workflow.Factories.TextBoxFactory","Target":"name","Prompt":{"en":"Your name"},"DefaultValue":{"en":""}}]},
              {"$type":"ElbeRix.Workflow.Steps.MachineStep","Name":"Greet","ConnectorInstanceName":"Greetings","OutputVariable":"greeted",
               "References":[{"$type":"ElbeRix.Workflow.Variables.SimpleVariableReference","VariableName":"name"}]},
              {"$type":"ElbeRix.Workflow.Steps.NullStep","Name":"End","IsEof":true}],
             "Targets":[[1],[2],[]],"DefaultLanguageCode":"en"}
            """);
        LoginTests.Enter(server.Address);
        LoginTests.LogIn("secret");
        App.Until(() => Platform.Top is HomeView home && home.ViewModel.Workflows?.Count == 1
            && home.FindViewById<ListView>(Resource.Id.listView).Adapter?.Count > 1); // the row is bound after the header
        var home = (HomeView)Platform.Top;
        Looper.Run(() =>
        {
            var list = home.FindViewById<ListView>(Resource.Id.listView);
            var row = list.Adapter.GetView(1, null, list); // after the list's header
            Assert.Equal("Greeting", row.FindViewById<TextView>(Resource.Id.entrancePointViewLargeText).Text);
            list.PerformItemClick(row, 1, 1);
        });
        App.Until(() => Platform.Top is ExecutionView && Platform.Top.FindViewById<EditText>(Resource.Id.editText) != null);
        Looper.Run(() =>
        {
            var text = Platform.Top.FindViewById<EditText>(Resource.Id.editText);
            Assert.Equal("Your name", text.Hint);
            text.Text = "Anna";
        });
        App.Until(() => ((ExecutionView)Platform.Top).ViewModel.MoveNextCommand.CanExecute(null));
        Looper.Run(() => Platform.Top.FindViewById<Button>(Resource.Id.nextButton).PerformClick());
        App.Until(() => Platform.Top == home && home.ViewModel.History.Count == 1);
        Assert.Empty(home.ViewModel.Executions);
        Assert.Contains("Anna", Assert.Single(server.Ended[home.ViewModel.History[0].Guid])["Arguments"].ToString());
        Assert.Empty(App.Crashes);
    }
}
