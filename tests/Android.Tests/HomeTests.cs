using Android.App;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Home;

namespace Android.Tests;

public class HomeTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public void HomeShowsTheMenus()
    {
        var home = LoginTests.LogIn(server.Address);
        App.Until(() => home.SupportFragmentManager.Fragments.Any());
        Platform.Idle();
        Assert.Empty(App.Crashes);
    }
}
