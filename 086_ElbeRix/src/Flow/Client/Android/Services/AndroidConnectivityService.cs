/*
 * Answers network questions for the shared client code: whether a host replies within five
 * seconds, whether a mobile or Wi-Fi link is up, and whether Wi-Fi is up. The link checks query
 * the Android ConnectivityManager through whichever activity is currently on top, so they return
 * false while no activity is showing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Net;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Java.Net;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Services
{
    class AndroidConnectivityService : IConnectivityService
    {
        public AndroidConnectivityService()
        {
            // Resolved from the MvvmCross container once, at construction, so the top-activity
            // tracker must already be registered when this service is created.
            TopActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        IMvxAndroidCurrentTopActivity TopActivityResolver { get; }


        /// <summary>
        /// The name lookup and probe block, so they run as a thread-pool task. A null or empty host
        /// faults the returned task with ArgumentNullException instead of throwing to the caller.
        /// </summary>
        public Task<bool> GetHostReachableAsync(string host, CancellationToken token = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(host))
                {
                    throw new ArgumentNullException("host");
                }

                try
                {
                    // A name that does not resolve counts as unreachable, not as an error, and a
                    // host that never answers yields false after the 5000 ms timeout.
                    return InetAddress.GetByName(host).IsReachable(5000);
                }
                catch (UnknownHostException)
                {
                    return false;
                }
            }, token);
        }

        public bool IsConnected()
        {
            var activity = TopActivityResolver.Activity;

            if (activity == null)
                return false;

            var cm = (ConnectivityManager)activity.GetSystemService(global::Android.Content.Context.ConnectivityService);
            var mobileState = cm.GetNetworkInfo(ConnectivityType.Mobile);
            var wifiState = cm.GetNetworkInfo(ConnectivityType.Wifi);

            // Either transport being connected is enough, and a transport the device lacks comes
            // back null and is skipped.
            if (mobileState != null && mobileState.IsConnected)
                return true;
            if (wifiState != null && wifiState.IsConnected)
                return true;
            return false;

        }

        public bool IsWifi()
        {
            var activity = TopActivityResolver.Activity;

            if (activity == null)
                return false;

            var cm = (ConnectivityManager)activity.GetSystemService(global::Android.Content.Context.ConnectivityService);
            var wifiState = cm.GetNetworkInfo(ConnectivityType.Wifi);
            return wifiState.IsConnected;
        }
    }
}
