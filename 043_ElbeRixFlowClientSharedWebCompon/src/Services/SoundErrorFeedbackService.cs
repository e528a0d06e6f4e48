/*
 * Gives error feedback by playing the error sound, but only when the error sound preference is on;
 * otherwise Notify does nothing.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Presenter.Preferences;
using Presenter.Shared.Feedback;
using Presenter.Shared.SoundService;

public class SoundErrorFeedbackService : IFeedbackService
{
    private readonly ISoundService _soundService;
    private readonly IPreferences _preferences;

    public SoundErrorFeedbackService(ISoundService soundService, IPreferences preferences)
    {
        _soundService = soundService;
        _preferences = preferences;
    }

    public void Notify()
    {
        // The preference is read on every call, so a changed setting takes effect at the next
        // error.
        if (_preferences.ErrorSound)
        {
            _soundService.PlaySound(Sound.ErrorSound);
        }
    }
}
