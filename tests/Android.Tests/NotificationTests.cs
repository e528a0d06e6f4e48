using Android.App;
using Android.Content;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Notifications;
using ElbeRix.Flow.Client.Android.NG.Shared;

namespace Android.Tests;

public class NotificationTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task AHandoverNotificationsTapOpensTheHandedOverExecution()
    {
        await server.Publish(InboxTests.Relay());
        HomeTests.Open(LoginTests.LogIn(server.Address), "Relay");
        App.Until(() => Platform.Top is HomeNavControllerActivity && server.State.Executions.Any());
        // The user's other device (a fresh start) is told of the execution handed over.
        var home = LoginTests.LogIn(server.Address);
        // The extras 088's push service puts on a handover notification's tap (type 0: a handed-over job).
        var intent = new Intent(home, typeof(NotificationViewActivity)).PutExtra(NotificationViewBundleKeys.NotificationBundleKey, new BundleBuilder()
            .WithString(NotificationViewBundleKeys.ExecutionIdKey, server.State.Executions.Single().HandoverIdentity.ToString())
            .WithString(NotificationViewBundleKeys.NotificationTypeKey, "0").WithString(NotificationViewBundleKeys.NotificationHelpRequestIdKey, "").Build());
        Looper.Run(() => home.StartActivity(intent));
        App.Until(() => Platform.Top is ExecutionActivity execution && App.Text(execution, "Done") != null);
        Assert.Empty(App.Crashes);
    }
}
