/*
 * Checks that a camera scan fills the text control of the shared form workflow.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ZXing.Mobile;
using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

public class ScannerTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task ABarcodeFromTheCameraScannerFillsTheTextControl()
    {
        await server.Publish(HomeTests.Form("Scan"));
        var home = LoginTests.LogIn(server.Address);
        // Adds a camera feature to the platform before the execution opens, because the wait below
        // expects the scan button.
        Platform.Features.Add(PackageManager.FeatureCameraAny);
        var execution = HomeTests.Open(home, "Scan");
        App.Until(() => App.View<Button>(execution, Ids.textInputScanButton) != null);
        // Queues the scanner's next result under the queue's own lock; the click then takes it.
        lock (MobileBarcodeScanner.Queued) MobileBarcodeScanner.Queued.Enqueue("4711");
        Looper.Run(() => execution.FindViewById<Button>(Ids.textInputScanButton).PerformClick());
        App.Until(() => App.View<EditText>(execution, Ids.textInputField).Text == "4711");
        Assert.Empty(App.Crashes);
    }
}
