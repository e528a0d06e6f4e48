/*
 * Plays a raw sound resource, looked up by name in the current top activity's package, only while
 * the ringer is in normal mode, so silent and vibrate modes play nothing.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidSoundService : ISoundService
    {
        public void PlaySound(string soundName)
        {
            var topActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var audioManager = (AudioManager)topActivity.GetSystemService(Context.AudioService);

            if (audioManager.RingerMode == RingerMode.Normal)
            {
                // GetIdentifier returns 0 when no raw resource has that name.
                int resourceId = topActivity.Resources.GetIdentifier(soundName, "raw", topActivity.PackageName);
                var player = MediaPlayer.Create(topActivity, resourceId);
                player.Start();
            }
        }
    }
}
