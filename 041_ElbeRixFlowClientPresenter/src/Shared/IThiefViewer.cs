/*
 * Shows the thief view through one parameterless call.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IThiefViewer
    {
        void ShowThief();
    }
}
