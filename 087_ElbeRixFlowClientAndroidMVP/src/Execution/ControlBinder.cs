/*
 * Base for binders that attach a presenter to a control view. Bind casts the holder's item view to
 * TView, enrols it with the presenter, passes in the focus callback and lets the subclass bind its
 * data. It then returns the enrolment handle so the caller can undo the enrolment later.
 */
using System;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public abstract class ControlBinder<TView> : IControlBinder where TView : ControlBase
    {
        protected ControlBinder(IControlPresenter<TView> presenter)
        {
            Presenter = presenter;
        }

        private IControlPresenter<TView> Presenter { get; }

        public Unenroller Bind(ExecutionViewHolder viewHolder, Action<IControlPresenter> presenterGotFocus)
        {
            var view = (TView)viewHolder.ItemView;
            var unenroller = Presenter.Enrol(view);
            view.InjectBase(presenterGotFocus);
            Bind(view);
            return unenroller;
        }

        public abstract int ResourceId { get; }
        protected abstract void Bind(TView view);
    }
}
