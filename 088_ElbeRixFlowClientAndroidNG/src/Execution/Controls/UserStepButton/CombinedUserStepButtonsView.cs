/*
 * Lays out a step's buttons side by side and reports taps by position. Initialize keeps the items,
 * empties the row and adds one button per item with its text and enabled state. UpdateEnabledness
 * later copies each item's current state onto the button at the same index. The binder in the same
 * file pairs the view with its layout and presenter.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.UserStepButton;

/// <summary>
/// The step's buttons in one row: a tap goes to the presenter with the button's index.
/// </summary>
public class CombinedUserStepButtonsView : ControlBase, ICombinedUserStepButtonsView
{
    private ICombinedUserStepButtonsPresenter _presenter = null!;
    private IReadOnlyList<UserStepButtonItem> _buttons = new List<UserStepButtonItem>();

    public CombinedUserStepButtonsView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ICombinedUserStepButtonsPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(IReadOnlyList<UserStepButtonItem> buttons)
    {
        _buttons = buttons;
        var row = this.LinearLayout(Resource.Id.combinedStepButtons);
        row.RemoveAllViews();
        for (var i = 0; i < buttons.Count; i++)
        {
            // The for-loop variable is shared by all iterations, so each listener captures its own
            // copy; capturing i directly would report buttons.Count for every button.
            var index = i;
            var button = new MaterialButton(Context) { Text = buttons[i].Text(), Enabled = buttons[i].IsEnabled() };
            button.SetOnClickListener(new ActionClickListener(() => _presenter.OnClicked.Run(index)));
            row.AddView(button);
        }
    }

    public void UpdateEnabledness()
    {
        var row = this.LinearLayout(Resource.Id.combinedStepButtons);
        // Item i is matched to child i, and the loop stops at the shorter of the two lists, so a
        // mismatch between items and buttons does not throw.
        for (var i = 0; i < _buttons.Count && i < row.ChildCount; i++)
        {
            row.GetChildAt(i).Enabled = _buttons[i].IsEnabled();
        }
    }
}

public class CombinedUserStepButtonsViewBinder : ControlBinder<CombinedUserStepButtonsView>
{
    private readonly ICombinedUserStepButtonsPresenter _presenter;

    public CombinedUserStepButtonsViewBinder(ICombinedUserStepButtonsPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_combined_step_buttons;

    protected override void Bind(CombinedUserStepButtonsView view) => view.Inject(_presenter);
}
