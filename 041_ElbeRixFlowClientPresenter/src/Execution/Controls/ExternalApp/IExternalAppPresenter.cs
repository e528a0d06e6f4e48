/*
 * Exposes a single startable command that launches the configured external app.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalAppPresenter : IControlPresenter<IExternalAppView>
    {
        IStartableCommand OnLaunchExternalApp { get; }
    }
}
