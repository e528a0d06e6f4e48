/*
 * Presenter contract for the credentials page, tied to ICredentialsView through IPagePresenter.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public interface ICredentialsViewPresenter : IPagePresenter<ICredentialsView>
    {
        IStartableCommand<CredentialEntry> OnEnterPassword { get; }
        IStartableCommand OnInitialize { get; }
        /// <summary>
        /// OnLogin is an IUICommand with no Start of its own, so it is either run directly or made
        /// startable through InLoadMask.
        /// </summary>
        IUICommand OnLogin { get; }
    }
}
