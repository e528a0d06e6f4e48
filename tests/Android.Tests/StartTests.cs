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
        Assert.Contains(Platform.Finished, a => a is SplashScreenActivity);

        Looper.Run(() =>
        {
            screen.FindViewById<EditText>(Ids.serverAddressField).Text = "";
            screen.FindViewById<Button>(Ids.connectButton).PerformClick();
        });
        App.Until(() => Platform.Dialogs.Count > 0 || Platform.Top is not UnconnectedViewActivity);

        Assert.IsType<UnconnectedViewActivity>(Platform.Top);
        // An empty address counts as a cloud PIN (all of its characters are digits), which the PIN lookup refuses.
        var dialog = Assert.IsType<AlertDialog>(Assert.Single(Looper.Run(() => Platform.Dialogs.ToList())));
        Assert.Equal("No valid address found for PIN.", dialog.Message);
    }
}
