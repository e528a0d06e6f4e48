/*
 * Opens a published workflow through an ncflow run-workflow link carrying its identity. It
 * confirms the dialog the link brings up and waits for the execution screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Execution;

namespace Android.Tests;

public class DeepLinkTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task ARunWorkflowLinkOpensItsWorkflow()
    {
        var form = HomeTests.Form("Linked");
        await server.Publish(form);
        var home = LoginTests.LogIn(server.Address);
        // The link is sent only after home lists the workflow.
        App.Until(() => App.Text(home, "Linked") != null);
        Looper.Run(() => home.StartActivity(new Intent(Intent.ActionView, Net.Uri.Parse("ncflow://runworkflow?workflowID=" + form.Identity))));
        App.Until(() => Platform.Dialogs.OfType<AlertDialog>().Any());
        Looper.Run(() => Platform.Dialogs.OfType<AlertDialog>().Single().Click(DialogButtonType.Positive));
        App.Until(() => Platform.Top is ExecutionActivity);
        // The Send button's text shows that the execution screen has built the form.
        App.Until(() => App.Text(Platform.Top, "Send") != null);
        Assert.Empty(App.Crashes);
    }
}
