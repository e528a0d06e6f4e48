/*
 * Ties a presenter to a list item: the holder's view is cast to the binder's control type,
 * enrolled with the presenter, given the focus callback, then passed to the subclass's Bind.
 */
using System;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public abstract class ControlBinder<TView> : IControlBinder where TView : ControlBase
    {
        public abstract int ResourceId { get; }
        private IControlPresenter<TView> Presenter { get; }

        protected abstract void Bind(TView view);

        protected ControlBinder(IControlPresenter<TView> presenter)
        {
            Presenter = presenter;
        }

        public Unenroller Bind(ExecutionViewHolder viewHolder, Action<IControlPresenter> presenterGotFocus)
        {
            // The cast throws if the holder's view is not a TView.
            var view = (TView) viewHolder.ItemView;
            var unenroller = Presenter.Enrol(view);
            view.InjectBase(presenterGotFocus);
            Bind(view);
            // The caller keeps this Unenroller to undo the enrolment.
            return unenroller;
        }
    }
}
