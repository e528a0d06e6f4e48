/*
 * Shows a position control: a prompt, the position as text, a busy indicator, and a button whose
 * taps ask the presenter for a new position through OnRequestGpsUpdate. Initialize fills the text
 * and the indicator through UpdateLocation and UpdateBusyness, the same methods used for later
 * changes, and then runs OnStarted.
 */
using Android.Content;
using Android.Util;
using System.Threading.Tasks;
using Android.Views;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Gps;

/// <summary>
/// A position: its prompt, the position found and a button that asks for it again.
/// </summary>
public class GpsView : ControlBase, IGpsView
{
    private IGpsPresenter _presenter = null!;

    public GpsView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IGpsPresenter presenter)
    {
        _presenter = presenter;
        // The presenter is set before OnInitialize starts, because the update button's handler and
        // ControlPresenter read it.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, string text, IMaybe<GpsLocation> location, bool busy)
    {
        this.TextView(Resource.Id.gpsPrompt).Text = prompt;
        this.MaterialButton(Resource.Id.gpsUpdateButton).SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestGpsUpdate.Run()));
        UpdateLocation(location, text);
        UpdateBusyness(busy);
        // Runs only after the first text and busy state are on screen.
        _presenter.OnStarted.Run();
    }

    public void UpdateLocation(IMaybe<GpsLocation> location, string text) => this.TextView(Resource.Id.gpsText).Text = text;

    /// <summary>
    /// Gone when not busy, so the indicator takes no room in the layout.
    /// </summary>
    public void UpdateBusyness(bool busy) => this.ProgressBar(Resource.Id.gpsProgress).Visibility = busy ? ViewStates.Visible : ViewStates.Gone;

    public Task Started(IGpsService service) => Task.CompletedTask;
}
