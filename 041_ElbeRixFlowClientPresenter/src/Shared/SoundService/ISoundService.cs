/*
 * Plays a sound asynchronously and vibrates the device; ErrorSound is an alias sharing the value
 * of Error.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.SoundService
{
    public interface ISoundService
    {
        Task PlaySound(Sound sound);

        void Vibrate();
    }

    public enum Sound
    {
        Toast,
        Error,
        Success,
        ErrorSound = Error
    }
}
