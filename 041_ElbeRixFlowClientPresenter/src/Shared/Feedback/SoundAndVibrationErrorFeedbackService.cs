/*
 * Gives feedback for an error by sound and vibration. It plays the error sound and vibrates, each
 * only when its preference is on.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.SoundService;

namespace ElbeRix.Flow.Client.Presenter.Shared.Feedback
{
    public class SoundAndVibrationErrorFeedbackService : IFeedbackService
    {
        private readonly ISoundService _soundService;
        private readonly IPreferences _preferences;

        public SoundAndVibrationErrorFeedbackService(ISoundService soundService, IPreferences preferences)
        {
            _soundService = soundService;
            _preferences = preferences;
        }

        public void Notify()
        {
            // The two preferences are checked on their own, so a call can give both, one or
            // neither. They are read on every call, so a change to them applies to the next error.
            if (_preferences.ErrorSound)
            {
                _soundService.PlaySound(Sound.Error);
            }

            if (_preferences.ErrorVibrate)
            {
                _soundService.Vibrate();
            }
        }
    }
}
