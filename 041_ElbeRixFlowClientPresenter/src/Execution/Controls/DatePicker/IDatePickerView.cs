/*
 * Receives the title, current value, allow-empty flag and IDateTimeStrings in one Initialize call.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker
{
    public interface IDatePickerView
    {
        void Initialize(string title, IMaybe<DateTime> value, bool allowEmpty, IDateTimeStrings strings);
    }
}
