/*
 * Plays a sound chosen by its name.
 */
namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface ISoundService
    {
        void PlaySound(string soundName);
    }
}
