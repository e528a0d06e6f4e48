/*
 * Reports whether the device has a usable network, using one of three strategies chosen by Android
 * version. From API 29 it registers itself as the default-network callback and answers from a flag
 * that OnAvailable and OnLost keep up to date. From API 23 it inspects the transports of the
 * active network, and below that it checks legacy per-type connection info. WaitConnection polls
 * IsOnline until it turns true.
 */
using Android.Net;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Network;

public class OnlinenessStatusProvider : ConnectivityManager.NetworkCallback, IOnlinenessStatusProvider
{
    private readonly ConnectivityManager _connectivityManager;

    /// <summary>
    /// Stays false until the system reports a default network after registration, so a check made
    /// right after construction can read offline.
    /// </summary>
    private bool _hasNetworkAvailable = false;

    public OnlinenessStatusProvider(ConnectivityManager connectivityManager)
    {
        _connectivityManager = connectivityManager;

#pragma warning disable CA1416
        if (OperatingSystem.IsAndroidVersionAtLeast(29))
        {
            _connectivityManager.RegisterDefaultNetworkCallback(this);
        }
#pragma warning restore CA1416
    }

    public override void OnAvailable(global::Android.Net.Network network)
    {
        _hasNetworkAvailable = true;
        base.OnAvailable(network);
    }

    public override void OnLost(global::Android.Net.Network network)
    {
        _hasNetworkAvailable = false;
        base.OnLost(network);
    }

    public bool IsOnline()
    {
#pragma warning disable CA1416
        // Below API 29 the constructor registers nothing, so the flag goes unused and the live
        // checks below apply.
        if (OperatingSystem.IsAndroidVersionAtLeast(29))
        {
            return _hasNetworkAvailable;
        }

        if (OperatingSystem.IsAndroidVersionAtLeast(23))
        {
            if (_connectivityManager.ActiveNetwork == null)
            {
                return false;
            }

            var capabilities = _connectivityManager.GetNetworkCapabilities(_connectivityManager.ActiveNetwork);

            if (capabilities == null)
            {
                return false;
            }

            // The device counts as online when the active network has a Wi-Fi, cellular, VPN or
            // Ethernet transport. A network with only some other transport, such as Bluetooth,
            // falls through to false.
            if (capabilities.HasTransport(TransportType.Wifi))
            {
                return true;
            }

            if (capabilities.HasTransport(TransportType.Cellular))
            {
                return true;
            }

            if (capabilities.HasTransport(TransportType.Vpn))
            {
                return true;
            }

            if (capabilities.HasTransport(TransportType.Ethernet))
            {
                return true;
            }
        }
        else
        {
            // This oldest path reads the ConnectivityManager from the application context rather
            // than using the injected one.
            var manager = (ConnectivityManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.ConnectivityService)!;
            var mobile = manager.GetNetworkInfo(ConnectivityType.Mobile);
            var wifi = manager.GetNetworkInfo(ConnectivityType.Wifi);
            var vpn = manager.GetNetworkInfo(ConnectivityType.Vpn);
            var ethernet = manager.GetNetworkInfo(ConnectivityType.Ethernet);

            if (mobile != null && mobile.IsConnected)
            {
                return true;
            }

            if (wifi != null && wifi.IsConnected)
            {
                return true;
            }

            if (vpn != null && vpn.IsConnected)
            {
                return true;
            }

            if (ethernet != null && ethernet.IsConnected)
            {
                return true;
            }
        }
        return false;
#pragma warning restore CA1416
    }

    /// <summary>
    /// Checks every 100 ms and returns at once if already online, even with a cancelled token.
    /// Otherwise cancellation throws, from ThrowIfCancellationRequested or from the delay, so
    /// callers get an OperationCanceledException rather than a return.
    /// </summary>
    public async ValueTask WaitConnection(CancellationToken token)
    {
        while (!IsOnline())
        {
            token.ThrowIfCancellationRequested();
            await Task.Delay(100, token);
        }
    }
}
