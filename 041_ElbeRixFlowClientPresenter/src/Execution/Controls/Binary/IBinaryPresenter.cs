/*
 * Presenter for a two-option control, whose change command carries the new selected state as a
 * bool.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary
{
    public interface IBinaryPresenter : IControlPresenter<IBinaryView>
    {
        IStartableCommand<bool> OnChangeSelectedState { get; }
    }
}
