/*
 * Shows an empty grid's text and an add button. The presenter gives the button's label and decides
 * whether it is shown; a tap on it starts the presenter's OnAdd.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Empty;

/// <summary>
/// An empty grid: its text and, when rows may be added, the add button.
/// </summary>
public class GridEmptyView : ControlBase, IGridEmptyView
{
    private IGridEmptyPresenter _presenter = null!;

    public GridEmptyView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IGridEmptyPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string text, string addText, bool allowAdd)
    {
        this.TextView(Resource.Id.gridEmptyText).Text = text;
        // One lookup of the button serves the label, the visibility and the listener below.
        var add = this.MaterialButton(Resource.Id.gridEmptyAddButton);
        add.Text = addText;
        add.Visibility = allowAdd ? ViewStates.Visible : ViewStates.Gone;
        // The listener is set even when the button is Gone. A Gone view gets no taps, so OnAdd
        // starts from here only while allowAdd is true.
        add.SetOnClickListener(new ActionClickListener(() => _presenter.OnAdd.Start()));
    }
}
