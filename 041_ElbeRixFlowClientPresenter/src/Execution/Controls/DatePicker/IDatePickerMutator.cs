/*
 * Sets a date picker's value, given as an IMaybe of DateTime rather than a plain DateTime.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker
{
    public interface IDatePickerMutator
    {
        void SetValue(IMaybe<DateTime> value);
    }
}
