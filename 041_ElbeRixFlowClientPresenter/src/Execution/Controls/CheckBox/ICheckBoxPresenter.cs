/*
 * Exposes one startable command carrying the new boolean checked state from the view.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox
{
    public interface ICheckBoxPresenter : IControlPresenter<ICheckBoxView>
    {
        IStartableCommand<bool> OnChangeCheckedState { get; }
    }
}
