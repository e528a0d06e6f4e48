/*
 * Reads the home activity's private _permissionHandler by reflection and checks that a permission
 * request made inside another request's answer callback still gets its own answer.
 */
using System.Reflection;
using Android.Content.PM;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;

namespace Android.Tests;

public class PermissionTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public void ARequestStartedFromAnAnswerGetsItsOwnAnswer()
    {
        var home = LoginTests.LogIn(server.Address);
        // Renaming that field makes GetField return null and fails the test here.
        var handler = (PermissionHandler)typeof(HomeNavControllerActivity).GetField("_permissionHandler", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(home)!;
        Permission? camera = null, location = null;
        Looper.Run(() => handler.RequestPermission([Manifest.Permission.Camera], r => camera = r));
        App.Until(() => camera != null);

        // The camera is granted now, so its answer comes at once; the location request made from it asks the user.
        Looper.Run(() => handler.RequestPermission([Manifest.Permission.Camera],
            _ => handler.RequestPermission([Manifest.Permission.AccessFineLocation], r => location = r)));
        // The shorter limit fails quickly if the nested request's answer is lost.
        App.Until(() => location != null, 5);
        Assert.Equal(Permission.Granted, location);
    }
}
