/*
 * Shows a calendar day's notes as one text line each. Injecting the presenter starts its
 * initialization. The view's Initialize then runs the presenter's start, and Started or Update
 * rebuild the list from the notes given.
 */
using Android.Content;
using Android.Util;
using System.Collections.Generic;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Blurbs;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Blurbs;

/// <summary>
/// The short notes of the chosen calendar day.
/// </summary>
public class CalendarBlurbsView : ControlBase, ICalendarBlurbsView
{
    /// <summary>
    /// Null until Inject runs, so calling Initialize first throws NullReferenceException.
    /// </summary>
    private ICalendarBlurbsPresenter _presenter = null!;

    public CalendarBlurbsView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ICalendarBlurbsPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize() => _presenter.OnStarted.Run();

    public void Started(IReadOnlyList<CalendarBlurb> blurbs) => Update(blurbs);

    public void Update(IReadOnlyList<CalendarBlurb> blurbs)
    {
        var list = this.LinearLayout(Resource.Id.calendarBlurbsList);
        // Cleared first, so each update replaces the list rather than appending to it; an empty
        // list of notes leaves it empty.
        list.RemoveAllViews();
        foreach (var blurb in blurbs)
        {
            // A note titled "Visit" with content "10:00" shows as "Visit: 10:00".
            list.AddView(new TextView(Context) { Text = $"{blurb.Title}: {blurb.Content}" });
        }
    }
}
