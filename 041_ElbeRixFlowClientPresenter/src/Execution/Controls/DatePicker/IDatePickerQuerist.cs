/*
 * Reads a date picker's prompt, its current value as an IMaybe of DateTime, and whether an empty
 * value is permitted.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker
{
    public interface IDatePickerQuerist
    {
        string Prompt();
        IMaybe<DateTime> Value();
        bool AllowEmpty();
    }
}
