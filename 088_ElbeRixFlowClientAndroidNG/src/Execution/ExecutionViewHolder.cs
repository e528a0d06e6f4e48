/*
 * Holds one execution control's view and its binding. Bind unenrols any earlier binding before
 * asking the new binder to bind, so a recycled holder drops its old binding first.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution {
    public class ExecutionViewHolder : RecyclerView.ViewHolder {
        
        private readonly Action<IControlPresenter> _presenterGotFocus;
        private Unenroller _unenroller;

        public ExecutionViewHolder(View itemView, Action<IControlPresenter> presenterGotFocus) : base(itemView) {
            _presenterGotFocus = presenterGotFocus;
        }
        
        public void Bind(IControlBinder binder) {
            Unbind();
            // The focus callback given at construction is passed to every binder, and the returned
            // unenroller is kept for the next Unbind.
            _unenroller = binder.Bind(this, _presenterGotFocus);
        }

        public void Unbind() {
            _unenroller?.Unenrol();
        }
    }
}
