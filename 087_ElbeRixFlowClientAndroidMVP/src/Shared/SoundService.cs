/*
 * Plays short feedback sounds and vibrations through Android system services. Sounds play only
 * when the ringer is in normal mode, each on its own MediaPlayer that releases itself when
 * playback completes. Vibration is a fixed 300 ms pulse, and any exception it raises is logged
 * rather than thrown.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.SoundService;
using System;
using System.Threading.Tasks;
using ISoundService = ElbeRix.Flow.Client.Presenter.Shared.SoundService.ISoundService;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public class SoundService : ISoundService {
		private readonly Context _context;
		private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
		private readonly AudioManager _audioService;

		public SoundService(Context context, IExceptionCaughtLogger exceptionCaughtLogger) {
			_context = context;
			_exceptionCaughtLogger = exceptionCaughtLogger;
			_audioService = context.GetSystemService(Context.AudioService) as AudioManager;
		}

		public Task PlaySound(Sound sound) {
			// A missing audio manager yields false here, so silent mode, vibrate mode and a
			// missing service all skip playback.
			var ringerModeOn = _audioService?.RingerMode == RingerMode.Normal;

			if (ringerModeOn) {
				var player = MediaPlayer.Create(_context, GetSoundResource(sound));
				if (player != null)
					player.Completion += (s, e) => { player.Release(); player.Dispose(); };
				player?.Start();
			}

			// Completes at once, so callers are not held until the sound finishes.
			return Task.CompletedTask;
		}

		public void Vibrate() {
			try {
				using var vibrator = _context.GetSystemService(Context.VibratorService) as Vibrator;
				if (vibrator?.HasVibrator != true)
					return;

				// VibrationEffect exists from API level 26; older devices use the plain duration
				// overload.
				if ((int)Build.VERSION.SdkInt >= 26) {
					vibrator.Vibrate(VibrationEffect.CreateOneShot(300, VibrationEffect.DefaultAmplitude));
				} else
					vibrator.Vibrate(300);
			} catch (Exception e) {
				_exceptionCaughtLogger.Caught(e);
			}
		}

		/// <summary>
		/// Any sound without its own entry falls back to the toast sound.
		/// </summary>
		private int GetSoundResource(Sound sound) =>
			sound switch {
				Sound.Toast => Resource.Raw.toast,
				Sound.Error => Resource.Raw.error,
				_ => Resource.Raw.toast
			};
	}
}
