/*
 * Shows one row of a presented list. Inject stores the presenter and starts its initialize
 * command. Initialize fills the large and small texts. For a row with a link, it also reports taps
 * on the card to the presenter's row-click command.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Item;

/// <summary>
/// A row of a list that is only shown; a row with a link opens it when tapped.
/// </summary>
public class ListPresentationItemView : ControlBase, IListPresentationItemView
{
    /// <summary>
    /// Null until Inject runs; ControlPresenter and the click handler both read it.
    /// </summary>
    private IListPresentationItemPresenter _presenter = null!;

    public ListPresentationItemView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListPresentationItemPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string largeText, string smallText, IMaybe<ColorCode> itemStyle, bool showSpacer, bool hasHyperlink, bool makeItemStyleSpace)
    {
        this.TextView(Resource.Id.listPresentationLarge).Text = largeText;
        var small = this.TextView(Resource.Id.listPresentationSmall);
        small.Text = smallText;
        // Null or empty small text hides that line with Gone, so it takes no space in the row.
        small.Visibility = string.IsNullOrEmpty(smallText) ? ViewStates.Gone : ViewStates.Visible;
        if (hasHyperlink)
        {
            // Only rows with a link get a listener, so the cards of other rows ignore taps.
            this.MaterialCardView(Resource.Id.listPresentationCard).SetOnClickListener(new ActionClickListener(() => _presenter.OnRowClick.Start()));
        }
    }
}
