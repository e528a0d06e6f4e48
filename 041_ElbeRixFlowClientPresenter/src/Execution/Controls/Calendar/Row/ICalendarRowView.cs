/*
 * Receives a calendar row's display data in two calls: Initialize takes the IMaybe colour first,
 * and Started later takes the large and small texts.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row
{
    public interface ICalendarRowView
    {
        void Initialize(IMaybe<ColorCode> color);
        void Started(string large, string small);
    }
}
