/*
 * Tells whether the device is charging from AC, USB or wireless by reading the current
 * battery-changed broadcast.
 */
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class PowerConnectedService : IPowerConnectedService
    {
        private IMvxAndroidCurrentTopActivity topActivityResolver;

        public PowerConnectedService()
        {
            topActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        public bool IsPowerConnected()
        {
            var context = topActivityResolver.Activity;
            // With no activity on top there is no context to ask, so the answer is false.
            if (context == null) return false;

            Intent battery =
                context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
            // -1 is returned when the extra is missing, and it matches none of the plugged types.
            int batteryPlugged = battery.GetIntExtra("plugged", -1);
            bool isCharging =
                batteryPlugged == (int)BatteryPlugged.Ac || batteryPlugged == (int)BatteryPlugged.Usb ||
                batteryPlugged == (int)BatteryPlugged.Wireless;

            return isCharging;
        }
    }
}
