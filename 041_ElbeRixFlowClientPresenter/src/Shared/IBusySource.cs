/*
 * Tells whether something is currently busy.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IBusySource
    {
        bool IsBusy();
    }
}
