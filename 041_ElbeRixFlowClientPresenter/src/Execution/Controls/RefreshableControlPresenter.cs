/*
 * Base for control presenters that redraw themselves. The constructor subscribes UpdateView to the
 * given subscribable, so subclasses only implement UpdateView.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public abstract class RefreshableControlPresenter<TView> : ControlPresenter<TView>
    {
        protected abstract void UpdateView();

        protected RefreshableControlPresenter(ISubscribable subscribable)
        {
            subscribable.Subscribe(UpdateView);
        }
    }
}
