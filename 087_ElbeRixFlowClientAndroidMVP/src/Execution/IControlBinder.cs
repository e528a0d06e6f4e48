/*
 * Contract for attaching one execution control to a view holder: ResourceId names the view
 * resource to use, and Bind wires the control up and gets focus notices through the callback.
 */
using Android.Runtime;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Binary;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public interface IControlBinder
    {
        int ResourceId { get; }

        /// <summary>
        /// The returned Unenroller is what later undoes this binding.
        /// </summary>
        Unenroller Bind(ExecutionViewHolder viewHolder, Action<IControlPresenter> presenterGotFocus);
    }
}
