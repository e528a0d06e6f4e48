/*
 * Checks that a legacy execution finished while offline keeps its machine step on the device until
 * going online sends it. The test writes a three-step workflow file with a user step, a machine
 * step and an end step, logs in and switches offline through the options menu. It then fills and
 * sends the item and checks the ongoing list row. Finally it switches back online and reads the
 * server's task store. Menu and Row both act on whatever activity is currently on top.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Android.Views;
using Microsoft.Extensions.DependencyInjection;

namespace AndroidLegacy.Tests;

public class OfflineTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Builds the options menu afresh and selects the item by id without showing the menu.
    /// </summary>
    private static void Menu(int id) => Looper.Run(() =>
    {
        var menu = new Android.Views.Menu(Platform.Top);
        Platform.Top.OnCreateOptionsMenu(menu);
        Platform.Top.OnOptionsItemSelected(menu.FindItem(id));
    });

    /// <summary>
    /// Reads one text from the list's first data row.
    /// </summary>
    private static string Row(int id) => Looper.Run(() =>
    {
        var list = Platform.Top.FindViewById<ListView>(Resource.Id.listView);
        return list.Adapter.GetView(1, null, list).FindViewById<TextView>(id).Text; // after the list's header
    });

    [Fact]
    public void AnExecutionRunOfflineKeepsItsMachineStepUntilGoingOnlineSendsIt()
    {
        // Targets are step indexes: the user step leads to the machine step, and the machine step
        // leads to the end.
        File.WriteAllText(Path.Combine(server.Workflows, "Order.json"), """
            {"Guid":"3b1f0c52-8d7e-4a61-b2f4-5c0e9a7d1e22","Name":{"en":"Order"},"PublicVariableDefinitions":[],
             "Steps":[{"$type":"ElbeRix.Workflow.Steps.UserStep","Name":"Item","Controls":[
               {"$type":"ElbeRix.Workflow.Factories.TextBoxFactory","Target":"item","Prompt":{"en":"Item"},"DefaultValue":{"en":""}}]},
              {"$type":"ElbeRix.Workflow.Steps.MachineStep","Name":"Send","ConnectorInstanceName":"Orders","OutputVariable":"sent",
               "References":[{"$type":"ElbeRix.Workflow.Variables.SimpleVariableReference","VariableName":"item"}]},
              {"$type":"ElbeRix.Workflow.Steps.NullStep","Name":"End","IsEof":true}],
             "Targets":[[1],[2],[]],"DefaultLanguageCode":"en"}
            """);
        // The server's task store, which has to stay empty while the app is offline.
        var tasks = server.Services.GetRequiredService<FlowServerState>().LegacyTasks;
        LoginTests.Enter(server.Address);
        LoginTests.LogIn("secret");
        App.Until(() => Platform.Top is HomeView home && home.ViewModel.Workflows?.Count == 1);
        var home = (HomeView)Platform.Top;
        Menu(Resource.Id.toggleOffline);
        // The switch doesn't happen at once, so the test waits for the view model's flag.
        App.Until(() => home.ViewModel.IsOffline);

        // Starts the only workflow through the home view model's command.
        Looper.Run(() => home.ViewModel.StartExecutionCommand.Execute(home.ViewModel.Workflows[0]));
        App.Until(() => Platform.Top is ExecutionView && Platform.Top.FindViewById<EditText>(Resource.Id.editText) != null);
        Looper.Run(() => Platform.Top.FindViewById<EditText>(Resource.Id.editText).Text = "Paper");
        App.Until(() => ((ExecutionView)Platform.Top).ViewModel.MoveNextCommand.CanExecute(null));
        Looper.Run(() => Platform.Top.FindViewById<Button>(Resource.Id.nextButton).PerformClick());
        // Back home with one execution held on the device.
        App.Until(() => Platform.Top == home && home.ViewModel.Executions.Count == 1);
        // Opens the ongoing list that Row reads.
        Looper.Run(() => home.FindViewById(Resource.Id.ongoingButton).PerformClick());
        Assert.Equal("Order", Row(Resource.Id.largeText));
        // The message text has to match exactly the text the app shows for the held execution.
        Assert.Equal("Deffered", Row(Resource.Id.messageText));
        // Nothing has reached the server while offline.
        Assert.Empty(tasks);

        Menu(Resource.Id.toggleOffline);
        App.Until(() => !home.ViewModel.IsOffline);
        // Exactly one task has arrived, and its arguments contain the typed item.
        Assert.Contains("Paper", Assert.Single(tasks).Value["Arguments"].ToString());
        App.Until(() => home.ViewModel.Executions.Count == 0 && home.ViewModel.History.Count == 1); // sent: done
        Assert.Empty(App.Crashes);
    }
}
