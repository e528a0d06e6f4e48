/*
 * Time picker presenter with one command, run with an optional DateTime, that sets its value.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

public interface ITimePickerPresenter : IControlPresenter<ITimePickerView>
{
    IStartableCommand<IMaybe<DateTime>> OnSetValue { get; }
}
