/*
 * Exposes one startable command carrying the chosen date, as an IMaybe of DateTime, from the view
 * to the presenter.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker
{
    public interface IDatePickerPresenter : IControlPresenter<IDatePickerView>
    {
        IStartableCommand<IMaybe<DateTime>> OnSetValue { get; }
    }
}
