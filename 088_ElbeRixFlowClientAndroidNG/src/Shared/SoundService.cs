/*
 * Plays short feedback sounds and vibrations. Sounds play only when the ringer mode is Normal, so
 * silent and vibrate modes mute them. Each call creates its own MediaPlayer, which releases itself
 * on completion, and PlaySound returns a finished task without waiting for playback. Vibrate
 * chooses the vibrator service by API level and sends any exception to the caught-exception
 * logger.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.SoundService;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class SoundService : ISoundService
    {
        private readonly Context _context;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly AudioManager? _audioService;

        public SoundService(Context context, IExceptionCaughtLogger exceptionCaughtLogger)
        {
            _context = context;
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _audioService = context.GetSystemService(Context.AudioService) as AudioManager;
        }

        public Task PlaySound(Sound sound)
        {
            if (_audioService?.RingerMode == RingerMode.Normal)
            {
                // Create can return null, in which case nothing plays and nothing is released.
                var player = MediaPlayer.Create(_context, GetSoundResource(sound));
                if (player != null)
                    player.Completion += (s, e) => player.Release();
                player?.Start();
            }

            return Task.CompletedTask;
        }

        public void Vibrate()
        {
            try
            {
                // API 31 and later get the default vibrator from VibratorManager; earlier versions
                // use the Vibrator service directly.
                using var vibrator = OperatingSystem.IsAndroidVersionAtLeast(31)
                    ? (_context.GetSystemService(Context.VibratorManagerService) as VibratorManager)?.DefaultVibrator
                    : _context.GetSystemService(Context.VibratorService) as Vibrator;
                if (vibrator is { HasVibrator: true })
                {
                    // A single 300 ms pulse: VibrationEffect on API 26 and later, the duration
                    // overload below that.
                    if (OperatingSystem.IsAndroidVersionAtLeast(26))
                        vibrator.Vibrate(VibrationEffect.CreateOneShot(300, -1));
                    else
                        vibrator.Vibrate(300);
                }
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
            }
        }

        private int GetSoundResource(Sound sound)
        {
            // Any sound without its own entry falls back to the error sound.
            return sound switch
            {
                Sound.Error => Resource.Raw.erroraudio,
                Sound.Success => Resource.Raw.correctaudio,
                _ => Resource.Raw.erroraudio
            };
        }
    }
}
