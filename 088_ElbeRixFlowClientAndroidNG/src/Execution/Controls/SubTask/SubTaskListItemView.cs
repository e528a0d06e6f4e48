/*
 * Shows a sub-task as a card with its title and a row of pill texts. Inject stores the presenter
 * and starts its initialization. Initialize sets the title, the card's enabled state and its tap,
 * which starts the presenter's open step, then fills in the pills. UpdateErrandCount rebuilds only
 * the pills when the counts change.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask;

/// <summary>
/// A sub-task of the step: its title and the counts of its errands; a tap opens it.
/// </summary>
public class SubTaskListItemView : ControlBase, ISubTaskListItemView
{
    private ISubTaskListItemPresenter _presenter = null!;

    public SubTaskListItemView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ISubTaskListItemPresenter presenter, IIconResolver iconResolver, IColorMixer colorMixer)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string title, string icon, bool isEnabled, IReadOnlyCollection<string> pills, ColorCode themeColorCode, Guid identity)
    {
        this.TextView(Resource.Id.subTaskTitle).Text = title;
        var card = this.MaterialCardView(Resource.Id.subTaskCard);
        // A disabled card does not fire its click listener, so a disabled sub-task cannot be
        // opened by tapping.
        card.Enabled = isEnabled;
        card.SetOnClickListener(new ActionClickListener(() => _presenter.OnOpen.Start()));
        UpdateErrandCount(pills);
    }

    public void UpdateErrandCount(IReadOnlyCollection<string> pills)
    {
        var list = this.LinearLayout(Resource.Id.subTaskPills);
        // Old pills are removed first, so repeated updates replace them instead of piling up; each
        // pill becomes a plain TextView.
        list.RemoveAllViews();
        foreach (var pill in pills)
        {
            list.AddView(new TextView(Context) { Text = pill });
        }
    }
}
