/*
 * End-to-end workflow runs on the legacy Android client against the shared server fixture. Each
 * test writes a workflow definition as JSON into the server's workflows folder, then enters the
 * address and logs in through the LoginTests helpers. The first test starts the workflow by
 * tapping its row, fills the text box and moves on until the server records the end. The second
 * test starts a numeric workflow through the view model and checks that a malformed number blocks
 * the next step.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Android.Views;
using ElbeRix.Flow.Client.Android.Views.Helpers;

namespace AndroidLegacy.Tests;

public class WorkflowTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public void StartsAPublishedWorkflowByTappingItsRowAndEndsItOnTheServerWithTheValueEntered()
    {
        // The steps are: a user step whose text box fills "name"; a machine step that passes
        // "name" to the "Greetings" connector and stores "greeted"; and an end step. Targets gives
        // each step's successors by position, so 0 goes to 1, 1 goes to 2, and 2 ends.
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
        // Position 0 of the adapter is the list header, so an adapter count above 1 means the
        // workflow's row is bound as well.
        App.Until(() => Platform.Top is HomeView home && home.ViewModel.Workflows?.Count == 1
            && home.FindViewById<ListView>(Resource.Id.listView).Adapter?.Count > 1); // the row is bound after the header
        var home = (HomeView)Platform.Top;
        Looper.Run(() =>
        {
            var list = home.FindViewById<ListView>(Resource.Id.listView);
            // Builds the row view for position 1, the first one after the header, and clicks it
            // with that same position and id.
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
        // Next only becomes executable once the entered text has reached the view model, so the
        // test waits before clicking.
        App.Until(() => ((ExecutionView)Platform.Top).ViewModel.MoveNextCommand.CanExecute(null));
        Looper.Run(() => Platform.Top.FindViewById<Button>(Resource.Id.nextButton).PerformClick());
        // Finishing returns to the same home view instance. The execution moves from Executions to
        // History, and the server records exactly one end for its guid, with the entered value in
        // the arguments.
        App.Until(() => Platform.Top == home && home.ViewModel.History.Count == 1);
        Assert.Empty(home.ViewModel.Executions);
        Assert.Contains("Anna", Assert.Single(server.Ended[home.ViewModel.History[0].Guid])["Arguments"].ToString());
        Assert.Empty(App.Crashes);
    }
    [Fact]
    public void ANumberWithBothSeparatorsTypedIntoANumericBoxIsRefusedWithoutACrash()
    {
        // A single numeric box that fills "amount", followed by the end step.
        var file = Path.Combine(server.Workflows, "Amount.json");
        File.WriteAllText(file, """
            {"Guid":"0c6b2f4e-7d1a-4e38-9f20-5a3c8e1b6d47","Name":{"en":"Amount"},"PublicVariableDefinitions":[],
             "Steps":[{"$type":"ElbeRix.Workflow.Steps.UserStep","Name":"Amount","Controls":[
               {"$type":"ElbeRix.Workflow.Factories.NumericBoxFactory","Target":"amount","Prompt":{"en":"Amount"}}]},
              {"$type":"ElbeRix.Workflow.Steps.NullStep","Name":"End","IsEof":true}],
             "Targets":[[1],[]],"DefaultLanguageCode":"en"}
            """);
        try
        {
            LoginTests.Enter(server.Address);
            LoginTests.LogIn("secret");
            // Waits for this workflow by its path rather than by count, since the folder may hold
            // other definitions.
            App.Until(() => Platform.Top is HomeView home && home.ViewModel.Workflows?.Any(w => w.Model.Path == "Amount") == true);
            var home = (HomeView)Platform.Top;
            // Starts the execution through the command instead of tapping a row.
            Looper.Run(() => home.ViewModel.StartExecutionCommand.Execute(home.ViewModel.Workflows.Single(w => w.Model.Path == "Amount")));
            App.Until(() => Platform.Top is ExecutionView && NumberBox(Platform.Top.ContentView) != null);
            // "1,000.5" contains both a comma and a period, so it can be read neither with a comma
            // as the decimal mark nor with a period.
            Looper.Run(() => NumberBox(Platform.Top.ContentView).Text = "1,000.5");
            // Lets pending work on the platform finish, so the check sees the box's reaction to
            // the text.
            Platform.Idle();
            Assert.False(Looper.Run(() => ((ExecutionView)Platform.Top).ViewModel.MoveNextCommand.CanExecute(null)));
            Assert.Empty(App.Crashes);
        }
        finally
        {
            // Removes the definition even when an assertion fails, since the server fixture is
            // shared by the tests in this class.
            File.Delete(file);
        }
    }

    /// <summary>
    /// Searches every descendant view for the first BarcodeTextBox and returns null when there is
    /// none, which lets it serve as a wait condition.
    /// </summary>
    private static EditText NumberBox(Android.Views.View view) => view.GetAllChildren().OfType<BarcodeTextBox>().FirstOrDefault();
}
