/*
 * Drives sign-in from a fresh launch: server address, user name, then a password on the
 * credentials screen. The other test classes reuse this path through LogIn. ToCredentials has to
 * run before SignIn, which fills the first password entry in the credentials container. The test
 * here checks a refused password, a retry on the same screen and a logout.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Login.Credential;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using Google.Android.Material.Navigation;
using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

public class LoginTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>Connects to the server and signs in with the password, up to the credentials screen's answer.</summary>
    public static CredentialViewActivity ToCredentials(string address)
    {
        App.Launch();
        App.Until(() => Platform.Top is UnconnectedViewActivity);
        var unconnected = Platform.Top;
        Looper.Run(() =>
        {
            unconnected.FindViewById<EditText>(Ids.serverAddressField).Text = address;
            unconnected.FindViewById<Button>(Ids.connectButton).PerformClick();
        });
        App.Until(() => Platform.Top is LoginViewActivity);
        var login = Platform.Top;
        Looper.Run(() =>
        {
            // Only the user name is entered here; the password comes later on the credentials
            // screen.
            login.FindViewById<EditText>(Ids.userNameField).Text = "anna";
            login.FindViewById<Button>(Ids.loginButton).PerformClick();
        });
        App.Until(() => Platform.Top is CredentialViewActivity);
        return (CredentialViewActivity)Platform.Top;
    }

    /// <summary>
    /// Does not wait for the outcome, so each caller follows it with its own wait for home or for
    /// an error dialog.
    /// </summary>
    public static void SignIn(CredentialViewActivity credentials, string password)
    {
        // The password field sits inside the container's first child; each ?. gives null while
        // that part isn't built yet, which the wait below polls for.
        EditText Field() => credentials.FindViewById<LinearLayout>(Ids.passwordcredentials_container)?.GetChildAt(0)?.FindViewById<EditText>(Ids.credPasswordField);
        App.Until(() => Field() != null);
        Looper.Run(() =>
        {
            Field().Text = password;
            credentials.FindViewById<Button>(Ids.signinButton).PerformClick();
        });
    }

    public static HomeNavControllerActivity LogIn(string address)
    {
        var credentials = ToCredentials(address);
        SignIn(credentials, "secret");
        App.Until(() => Platform.Top is HomeNavControllerActivity);
        return (HomeNavControllerActivity)Platform.Top;
    }

    [Fact]
    public void WrongPasswordIsRefusedTheRightOneLogsInAndLogOutReturnsToTheLogin()
    {
        var credentials = ToCredentials(server.Address);
        SignIn(credentials, "wrong");
        // A refused password opens a dialog, and the credentials screen stays on top.
        App.Until(() => Platform.Dialogs.Count > 0);
        Assert.IsType<CredentialViewActivity>(Platform.Top);
        // Dismisses every open dialog so that none is left over the screen for the retry.
        Looper.Run(() => Platform.Dialogs.ToList().ForEach(d => d.Dismiss()));

        // Retries on the same credentials screen, with no new connect step.
        SignIn(credentials, "secret");
        App.Until(() => Platform.Top is HomeNavControllerActivity);
        var home = (HomeNavControllerActivity)Platform.Top;
        // Lets queued work finish first, so a crash from home's first load is counted.
        Platform.Idle();
        Assert.Empty(App.Crashes);

        // Picks the logout item through the activity's navigation handler instead of tapping it in
        // the drawer.
        Looper.Run(() => home.OnNavigationItemSelected(home.FindViewById<NavigationView>(Ids.nav_view).Menu.FindItem(Ids.nav_logout)));
        // Logout may ask first, so either the login screen or a confirmation alert ends the wait.
        // The positive click on each alert then leads to the login screen.
        App.Until(() => Platform.Top is LoginViewActivity || Platform.Dialogs.OfType<AlertDialog>().Any());
        Looper.Run(() => Platform.Dialogs.OfType<AlertDialog>().ToList().ForEach(d => d.Click(DialogButtonType.Positive)));
        App.Until(() => Platform.Top is LoginViewActivity);
    }
}
