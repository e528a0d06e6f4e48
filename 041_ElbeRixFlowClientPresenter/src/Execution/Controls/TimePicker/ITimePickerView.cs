/*
 * Time picker view, initialized with title, optional value, empty permission and strings.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

public interface ITimePickerView
{
    void Initialize(string title, IMaybe<DateTime> value, bool allowEmpty, ITimePickerStrings strings);
}
