/*
 * Drives the legacy app's sign-in. Enter launches the app, answers the first dialog with the
 * server address, waits for a language and submits the user name. LogIn types a password into the
 * first credential row and presses login. The test uses both to check a refused password, a retry
 * and the home menu.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Android.Views;

namespace AndroidLegacy.Tests;

public class LoginTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    internal static void Enter(string address)
    {
        App.Launch();
        // Exactly one dialog has to be open, because Answer replies to it with the address.
        App.Until(() => Platform.Top is EnterView && Platform.Dialogs.Count == 1);
        StartTests.Answer(address);
        // The user name is typed only once a language has been selected.
        App.Until(() => ((EnterView)Platform.Top).ViewModel.SelectedLanguage != null);
        Looper.Run(() =>
        {
            Platform.Top.FindViewById<EditText>(Resource.Id.userName).Text = "anna";
            Platform.Top.FindViewById<Button>(Resource.Id.enterButton).PerformClick();
        });
        // Waits until exactly one credential is listed, which is the row LogIn fills.
        App.Until(() => Platform.Top is LoginView login && login.ViewModel.Credentials.Count == 1);
    }

    internal static void LogIn(string password) => Looper.Run(() =>
    {
        var list = Platform.Top.FindViewById<MvxListView2>(Resource.Id.credentialList);
        // Builds the first row's view through the adapter and fills the password field in it.
        list.Adapter.GetView(0, null, list).FindViewById<EditText>(Resource.Id.credentialPassword).Text = password;
        Platform.Top.FindViewById<Button>(Resource.Id.loginButton).PerformClick();
    });

    [Fact]
    public void LogsInWithTheFlowPasswordAfterAWrongOneWasRefusedAndShowsTheHomeMenu()
    {
        Enter(server.Address);
        LogIn("wrong");
        App.Until(() => Platform.Dialogs.OfType<AlertDialog>().Any(d => d.Title == "Error"));
        Assert.IsType<LoginView>(Platform.Top);
        Looper.Run(() => Platform.Dialogs.OfType<AlertDialog>().Single().Click(DialogButtonType.Positive));

        // The retry waits until the login command can run again after the error.
        App.Until(() => ((LoginView)Platform.Top).ViewModel.LoginCommand.CanExecute(null));
        LogIn("secret");
        App.Until(() => Platform.Top is HomeView);
        // Only home is left in the activity stack.
        Assert.Single(Platform.Activities);
        // Builds and prepares the options menu by hand to read the offline toggle's title.
        var menu = Looper.Run(() => { var m = new Android.Views.Menu(Platform.Top); Platform.Top.OnCreateOptionsMenu(m); Platform.Top.OnPrepareOptionsMenu(m); return m; });
        Assert.Equal("Go Offline", menu.FindItem(Resource.Id.toggleOffline).TitleFormatted);
        Assert.Empty(App.Crashes);
    }
}
