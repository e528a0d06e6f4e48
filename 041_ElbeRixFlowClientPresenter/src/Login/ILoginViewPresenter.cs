/*
 * Commands a login page triggers, from initialization and start-up through user name changes to
 * the three login routes and disconnecting.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface ILoginViewPresenter : IPagePresenter<ILoginView>
    {
        /// <summary>
        /// Receives the dialog viewer as its argument when started.
        /// </summary>
        IStartableCommand<IDialogViewer> OnDisconnect { get; }
        IStartableCommand OnInitialize { get; }
        IStartableCommand<InitializationMode> OnStarted { get; }
        IStartableCommand<string> OnChangeUserName { get; }
        IStartableCommand<string> OnLoginByUserName { get; }
        IStartableCommand OnLoginByAzure { get; }
        IStartableCommand OnLoginByOpenId { get; }
    }
}
