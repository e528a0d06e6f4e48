/*
 * Pairs a layout resource id with a Bind method that wires a control into an ExecutionViewHolder.
 * Bind takes a callback that receives an IControlPresenter, and it returns an Unenroller.
 */
using System;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public interface IControlBinder
    {
        int ResourceId { get; }

        Unenroller Bind(ExecutionViewHolder viewHolder, Action<IControlPresenter> presenterGotFocus);
    }
}
