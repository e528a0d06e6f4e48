/*
 * Drives the legacy Android client from launch through its first screen. The splash screen
 * finishes and opens the enter screen, which shows a server-address dialog. The test answers that
 * dialog twice: first with an empty address, then with the shared server's address. Once the
 * server's environments arrive, it checks the environment spinner and its binding to the view
 * model.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android;
using ElbeRix.Flow.Client.Android.Views;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace AndroidLegacy.Tests;

public class StartTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    /// <summary>
    /// Runs on the looper against the newest dialog. It relies on the dialog's layout: child 0 must
    /// be the text box and child 1 the confirm button.
    /// </summary>
    internal static void Answer(string address) => Looper.Run(() =>
    {
        var dialog = Platform.Dialogs.Last();
        var form = (ViewGroup)dialog.ContentView;
        ((EditText)form.GetChildAt(0)).Text = address;
        ((Button)form.GetChildAt(1)).PerformClick();
    });

    [Fact]
    public void SplashStartsTheEnterScreenWhoseServerAddressDialogRefusesAnEmptyAddress()
    {
        App.Launch();
        App.Until(() => Platform.Top is EnterView && Platform.Dialogs.Count == 1);
        Assert.Contains(Platform.Finished, a => a is SplashScreen);

        // An empty answer is refused: the dialog stays the only one open and no environments are
        // loaded.
        Answer("");
        App.Until(() => Platform.Dialogs.Count == 1 && ((EnterView)Platform.Top).ViewModel.Environments == null);

        Answer(server.Address);
        App.Until(() => ((EnterView)Platform.Top).ViewModel.SelectedEnvironment != null);
        var screen = (EnterView)Platform.Top;
        var environment = screen.FindViewById<MvxSpinner>(Resource.Id.environment);
        App.Until(() => screen.FindViewById<TextView>(Resource.Id.serverAddress).Text == server.Address && environment.SelectedItemPosition == 0);
        Assert.Equal("Production", Looper.Run(() => ((TextView)environment.Adapter.GetView(0, null, environment)).Text));

        // The spinner binding updates the view model without any wait, so the environment name is
        // asserted right away.
        Looper.Run(() => environment.SetSelection(1)); // the user picks the other environment
        Assert.Equal("Test", screen.ViewModel.SelectedEnvironment.Name);
        Assert.Empty(App.Crashes);
    }
}
