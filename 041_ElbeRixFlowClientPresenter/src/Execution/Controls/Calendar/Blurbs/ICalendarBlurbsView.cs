/*
 * The view is set up without data, then receives the whole blurb list as a read-only list when
 * started and again when updated.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs
{
    public interface ICalendarBlurbsView
    {
        void Initialize();
        void Started(IReadOnlyList<CalendarBlurb> blurbs);

        void Update(IReadOnlyList<CalendarBlurb> blurbs);
    }
}
