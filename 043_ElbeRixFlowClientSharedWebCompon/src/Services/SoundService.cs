/*
 * Plays sounds on the web client by raising OnPlaySound for subscribers to act on, and does not
 * vibrate.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using Presenter;
using Presenter.Shared.Feedback;
using Presenter.Shared.SoundService;
using System;
using System.Threading.Tasks;

public class SoundService : ISoundService
{
    public event EventHandler<PlaySoundEventArgs> OnPlaySound;

    public Task PlaySound(Sound sound)
    {
        // Handlers run synchronously before the already completed task is returned. With no
        // subscriber, the sound is dropped.
        OnPlaySound?.Invoke(this, new PlaySoundEventArgs(sound));
        return Task.CompletedTask;
    }

    public void Vibrate()
    {
        Fun.Nop(); // no vibration on web client
    }
}

/// <summary>
/// Carries the requested sound to OnPlaySound handlers.
/// </summary>
public class PlaySoundEventArgs : EventArgs
{
    public PlaySoundEventArgs(Sound playSound)
    {
        PlaySound = playSound;
    }

    public Sound PlaySound { get; }
}
