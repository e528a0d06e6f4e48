/*
 * Checks the first launch: the splash screen finishes, the server address screen appears, and an
 * empty address leaves that screen on top.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG;
using ElbeRix.Flow.Client.Android.NG.Unconnected;
using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

public class StartTests
{
    [Fact]
    public void FirstStartGoesToTheServerAddressScreenWhichRefusesAnEmptyAddress()
    {
        App.Launch();
        App.Until(() => Platform.Top is UnconnectedViewActivity);
        var screen = (UnconnectedViewActivity)Platform.Top;
        // The splash screen has to be finished, not just covered by the new screen.
        Assert.Contains(Platform.Finished, a => a is SplashScreenActivity);

        Looper.Run(() =>
        {
            // Clears the address field explicitly before connecting.
            screen.FindViewById<EditText>(Ids.serverAddressField).Text = "";
            screen.FindViewById<Button>(Ids.connectButton).PerformClick();
        });
        // An empty address counts as a cloud PIN (all of its characters are digits), which the PIN lookup refuses.
        App.Until(() => Platform.Dialogs.OfType<AlertDialog>().Any(d => d.Message == "No valid address found for PIN.") || Platform.Top is not UnconnectedViewActivity);

        // The wait also ends when the screen is left, and this assertion fails in that case.
        Assert.IsType<UnconnectedViewActivity>(Platform.Top);
    }
}
