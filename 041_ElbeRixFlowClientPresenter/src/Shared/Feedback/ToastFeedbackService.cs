/*
 * Plays the toast sound when the checkpoint-sound preference is on; otherwise Notify does nothing.
 */
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.SoundService;

namespace ElbeRix.Flow.Client.Presenter.Shared.Feedback
{
    public class ToastFeedbackService : IFeedbackService
    {
        private readonly ISoundService _soundService;
        private readonly IPreferences _preferences;

        public ToastFeedbackService(ISoundService soundService, IPreferences preferences)
        {
            _soundService = soundService;
            _preferences = preferences;
        }

        public void Notify()
        {
            // The preference is read anew on each call.
            if (_preferences.CheckpointSound)
            {
                _soundService.PlaySound(Sound.Toast);
            }
        }
    }
}
