/*
 * Message text plus take back session and log out labels.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IThiefStrings
    {
        string MessageText { get; }
        string TakeBackSessionText { get; }
        string LogOutText { get; }
    }
}
