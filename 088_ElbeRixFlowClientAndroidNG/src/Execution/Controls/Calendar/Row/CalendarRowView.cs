/*
 * Shows one calendar entry as a card with a large and a small text. Inject stores the presenter
 * and starts OnInitialize. Initialize wires a tap on the card to OnOpenRow and the delete button
 * to OnDeleteRow, and then runs OnStarted. Started fills in the two texts.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Row;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Calendar.Row;

/// <summary>
/// An entry of a calendar: a tap opens it, the delete button removes it.
/// </summary>
public class CalendarRowView : ControlBase, ICalendarRowView
{
    private ICalendarRowPresenter _presenter = null!;

    public CalendarRowView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ICalendarRowPresenter presenter)
    {
        // Stored before OnInitialize starts, because both click handlers and ControlPresenter read
        // this field.
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(IMaybe<ColorCode> color)
    {
        this.MaterialCardView(Resource.Id.calendarRowCard).SetOnClickListener(new ActionClickListener(() => _presenter.OnOpenRow.Run()));
        // The cast runs inside the lambda, so it happens at tap time. It needs this view's Context
        // to be an AppCompatActivity, and any other context throws InvalidCastException when
        // delete is tapped.
        this.ImageButton(Resource.Id.calendarRowDelete).SetOnClickListener(new ActionClickListener(() => _presenter.OnDeleteRow.Start(new DialogViewer((AndroidX.AppCompat.App.AppCompatActivity)Context))));
        _presenter.OnStarted.Run();
    }

    public void Started(string large, string small)
    {
        this.TextView(Resource.Id.calendarRowLarge).Text = large;
        this.TextView(Resource.Id.calendarRowSmall).Text = small;
    }
}
