/*
 * Shows a folding category header of a list shown in the step. Initialize sets the title and sends
 * a tap to the presenter's toggle command and a long press to its long-toggle command. Update
 * turns the header icon to match the folded state.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Inline;

/// <summary>
/// A category of a list shown in the step; a tap folds it in or out.
/// </summary>
public class ListSelectionInlineCategoryView : ControlBase, IListSelectionInlineCategoryView
{
    private IListSelectionInlineCategoryPresenter _presenter = null!;

    public ListSelectionInlineCategoryView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListSelectionInlineCategoryPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string title, bool collapsed)
    {
        this.TextView(Resource.Id.listSelectionCategoryTitle).Text = title;
        var header = this.LinearLayout(Resource.Id.listSelectionCategoryHeader);
        header.SetOnClickListener(new ActionClickListener(() => _presenter.OnToggle.Start()));
        header.SetOnLongClickListener(new ActionLongClickListener(() => _presenter.OnLongToggle.Start()));
        // Initialize reuses Update, so the first icon state follows the same rule as later
        // changes.
        Update(collapsed);
    }

    /// <summary>
    /// Collapsed leaves the icon at 0 degrees; expanded turns it to 180, so Update(false) turns it
    /// upside down.
    /// </summary>
    public void Update(bool collapsed) => this.ImageView(Resource.Id.listSelectionCategoryIcon).Rotation = collapsed ? 0 : 180;
}
