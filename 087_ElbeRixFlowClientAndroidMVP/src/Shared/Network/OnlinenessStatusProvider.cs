/*
 * Reports whether the device has a usable network, choosing its method by Android version. From
 * Android Q on, it listens as a default-network callback and answers from a flag that OnAvailable
 * sets and OnLost clears. On M through P it inspects the transports of the active network. On
 * older versions it queries the connection state of each network type.
 */
using System.Net;
using Android.App;
using Android.Net;
using Android.OS;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Network
{
    public class OnlinenessStatusProvider : ConnectivityManager.NetworkCallback, IOnlinenessStatusProvider
    {
        /// <summary>
        /// Only meaningful from Android Q on; it stays false until the first OnAvailable call
        /// arrives.
        /// </summary>
        private bool _hasNetworkAvailable;
        private readonly ConnectivityManager _connectivityManager;
        public OnlinenessStatusProvider(ConnectivityManager connectivityManager)
        {
            _connectivityManager = connectivityManager;
            // The callback is registered only on Q and later, so on older versions this
            // registration produces no OnAvailable or OnLost calls.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q) 
                _connectivityManager.RegisterDefaultNetworkCallback(this);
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
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                return _hasNetworkAvailable;
            }
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (_connectivityManager.ActiveNetwork == null)
                    return false;

                var networkCapabilities = _connectivityManager.GetNetworkCapabilities(_connectivityManager.ActiveNetwork);

                if (networkCapabilities == null)
                    return false;
                // Wi-Fi, cellular, VPN and ethernet count as online; a network with only other
                // transports, such as Bluetooth, reports offline.
                if (networkCapabilities.HasTransport(TransportType.Wifi))
                    return true;
                if (networkCapabilities.HasTransport(TransportType.Cellular))
                    return true;
                if (networkCapabilities.HasTransport(TransportType.Vpn))
                    return true;
                if (networkCapabilities.HasTransport(TransportType.Ethernet))
                    return true;
                return false;
            }


            // This path uses the application context's connectivity service rather than the
            // injected manager.
            var connectivityService = (ConnectivityManager)Application.Context.GetSystemService("connectivity");
            var mobile = connectivityService.GetNetworkInfo(ConnectivityType.Mobile);
            var wifi = connectivityService.GetNetworkInfo(ConnectivityType.Wifi);
            var vpn = connectivityService.GetNetworkInfo(ConnectivityType.Vpn);
            var ethernet = connectivityService.GetNetworkInfo(ConnectivityType.Ethernet);
            return (mobile != null && mobile.IsConnected) || (wifi != null && wifi.IsConnected) || (vpn != null && vpn.IsConnected) || (ethernet != null && ethernet.IsConnected);
        }
    }
}
