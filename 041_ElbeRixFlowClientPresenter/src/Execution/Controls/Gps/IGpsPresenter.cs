/*
 * Exposes UI commands for the started notification and for requesting a new GPS reading.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps
{
    public interface IGpsPresenter : IControlPresenter<IGpsView>
    {
        IUICommand OnStarted { get; }
        IUICommand OnRequestGpsUpdate { get; }
    }
}
