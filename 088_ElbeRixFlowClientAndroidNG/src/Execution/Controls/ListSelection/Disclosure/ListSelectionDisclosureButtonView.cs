/*
 * Shows a card that opens a list selection. Initialize wires the card's tap to the presenter's
 * clicked command, then fills the texts through Update. Update can be called again to refresh the
 * text and detail without touching the listener.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Disclosure;

/// <summary>
/// A button that opens the list: the chosen text and its detail.
/// </summary>
public class ListSelectionDisclosureButtonView : ControlBase, IListSelectionDisclosureButtonView
{
    private IListSelectionDisclosureButtonPresenter _presenter = null!;

    public ListSelectionDisclosureButtonView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListSelectionDisclosureButtonPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string text, IMaybe<string> detailText, IMaybe<ColorCode> itemColor)
    {
        // The listener is set here and not in Update, so refreshing the texts leaves the tap
        // handling as it is.
        this.MaterialCardView(Resource.Id.listSelectionDisclosureCard).SetOnClickListener(new ActionClickListener(() => _presenter.OnClicked.Start()));
        Update(text, detailText, itemColor);
    }

    public void Update(string text, IMaybe<string> detailText, IMaybe<ColorCode> itemColor)
    {
        this.TextView(Resource.Id.listSelectionDisclosureText).Text = text;
        var detail = this.TextView(Resource.Id.listSelectionDisclosureDetail);
        // A missing detail becomes an empty string, so no older detail text stays in the field.
        detail.Text = detailText.Otherwise(string.Empty);
        // Gone hides the line and frees its space; a detail that is present but empty still shows
        // as a visible blank line.
        detail.Visibility = detailText.IsSome() ? ViewStates.Visible : ViewStates.Gone;
    }
}
