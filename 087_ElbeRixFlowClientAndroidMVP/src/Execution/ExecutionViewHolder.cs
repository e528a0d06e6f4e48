/*
 * Holds one control row's view and the enrolment of the binder currently attached to it, so a
 * recycled row releases its previous binder before a new one binds.
 */
using System;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public class ExecutionViewHolder : RecyclerView.ViewHolder
    {
        private readonly Action<IControlPresenter> _presenterGotFocus;
        private Unenroller _unenroller;

        public ExecutionViewHolder(View itemView, Action<IControlPresenter> presenterGotFocus) : base(itemView)
        {
            _presenterGotFocus = presenterGotFocus;
        }

        public void Bind(IControlBinder binder)
        {
            // Unenrolling first stops a reused holder from staying attached to the presenter it
            // showed before.
            Unbind();
            _unenroller = binder.Bind(this, _presenterGotFocus);
        }

        public void Unbind()
        {
            _unenroller?.Unenrol();
        }
    }
}
