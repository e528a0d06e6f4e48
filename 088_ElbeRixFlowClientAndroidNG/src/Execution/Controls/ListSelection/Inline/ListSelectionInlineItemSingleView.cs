/*
 * Shows one item with a radio button in a list shown in the step. Initialize fills the texts, sets
 * the button from the given selection and wires a tap on the card to the presenter's toggle
 * command. The button's state changes here only through UpdateSelectedness.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Inline;

/// <summary>
/// An item of a list shown in the step: a radio button (one may be picked).
/// </summary>
public class ListSelectionInlineItemSingleView : ControlBase, IListSelectionInlineItemView
{
    private IListSelectionInlineItemPresenter _presenter = null!;

    public ListSelectionInlineItemSingleView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListSelectionInlineItemPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Looked up on each access; the null-forgiving operator assumes the layout has this id.
    /// </summary>
    private CompoundButton Toggle => GetView<CompoundButton>(Resource.Id.listSelectionInlineToggle)!;

    public void Initialize(string largeText, string smallText, bool isSelected, IMaybe<ColorCode> itemColor, bool showSpacer, bool makeItemStyleSpace)
    {
        this.TextView(Resource.Id.listSelectionInlineLarge).Text = largeText;
        var small = this.TextView(Resource.Id.listSelectionInlineSmall);
        small.Text = smallText;
        // Null or empty small text hides the line with Gone, so it takes no space.
        small.Visibility = string.IsNullOrEmpty(smallText) ? ViewStates.Gone : ViewStates.Visible;
        // Changing Checked here sends nothing to the presenter, because only the card's click is
        // wired.
        UpdateSelectedness(isSelected);
        // The tap carries no state; clearing other radio buttons is not done in this view.
        this.MaterialCardView(Resource.Id.listSelectionInlineCard).SetOnClickListener(new ActionClickListener(() => _presenter.OnToggle.Start()));
    }

    public void UpdateSelectedness(bool selected) => Toggle.Checked = selected;
}
