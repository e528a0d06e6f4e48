/*
 * Checks that a keyboard-wedge scanner's key events, with a Shift press mixed in, fill the numeric
 * box of a one-step legacy workflow and move it to the end. The test writes the workflow file,
 * logs in, starts the workflow and waits for an enabled barcode box. It then sends key-up events
 * to the top activity and reads what the box reports.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Android.Views;
using ElbeRix.Flow.Client.Android.Views.Helpers;

namespace AndroidLegacy.Tests;

public class ScanTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public void AKeyboardWedgeScanWithAShiftKeyFillsTheNumericBox()
    {
        // Targets: the user step leads to the end step, which leads nowhere.
        File.WriteAllText(Path.Combine(server.Workflows, "Count.json"), """
            {"Guid":"0c4e2a7b-91d3-4f58-a6e0-7b2d5c8e1f34","Name":{"en":"Count"},"AutoLoop":false,"PublicVariableDefinitions":[],
             "Steps":[{"$type":"ElbeRix.Workflow.Steps.UserStep","Name":"Count","Controls":[
               {"$type":"ElbeRix.Workflow.Factories.NumericBoxFactory","Target":"count","Prompt":{"en":"Count"}}]},
              {"$type":"ElbeRix.Workflow.Steps.NullStep","Name":"End","IsEof":true}],
             "Targets":[[1],[]],"DefaultLanguageCode":"en"}
            """);
        LoginTests.Enter(server.Address);
        LoginTests.LogIn("secret");
        App.Until(() => Platform.Top is HomeView home && home.ViewModel.Workflows?.Count == 1);
        // Starts the only listed workflow through the view model's command.
        Looper.Run(() => ((HomeView)Platform.Top).ViewModel.StartExecutionCommand.Execute(((HomeView)Platform.Top).ViewModel.Workflows[0]));
        // Set by the wait below, whose condition assigns it.
        BarcodeTextBox box = null;
        App.Until(() => Platform.Top is ExecutionView && (box = Platform.Top.FindViewById<ViewGroup>(Resource.Id.stepsLayout)
            .GetAllChildren().OfType<BarcodeTextBox>().FirstOrDefault(b => b.Enabled)) != null); // a scan goes to an enabled box

        // Enter opens the scan and closes it; the scanner presses Shift (key 59, no character) on the way.
        string scanned = null;
        Looper.Run(() =>
        {
            // The handler is attached before the keys go out, so the scan event can't be missed.
            box.BarcodeScanned += (_, e) => scanned = e.Data;
            // Only key-up events are sent; each carries its character, or zero for keys that type
            // none.
            foreach (var (key, c) in new[] { (Keycode.Enter, 0), ((Keycode)59, 0), (Keycode.Num4, '4'), (Keycode.Num2, '2'), (Keycode.Enter, 0) })
                Platform.Top.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, key) { UnicodeChar = c });
        });
        // Checked without any wait, so the box has to report the scan during the dispatch itself.
        Assert.Equal("42", scanned);
        App.Until(() => Platform.Top is HomeView home && home.ViewModel.History.Count == 1); // the scan moved on to the end
        Assert.Empty(App.Crashes);
    }
}
