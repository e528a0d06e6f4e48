/*
 * Shows one chosen item of a list selection with a delete button. Inject stores the presenter and
 * starts its initialize command. Initialize writes the item's text. A tap on the button sends the
 * presenter's delete command.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.Choice;

/// <summary>
/// A chosen item of the list, with a button that takes it out again.
/// </summary>
public class ListSelectionChosenItemView : ControlBase, IListSelectionChosenItemView
{
    /// <summary>
    /// Null until Inject runs; the delete handler reads it only when tapped.
    /// </summary>
    private IListSelectionChosenItemPresenter _presenter = null!;

    public ListSelectionChosenItemView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListSelectionChosenItemPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string text, IMaybe<ColorCode> itemColor, bool makeItemStyleSpace)
    {
        this.TextView(Resource.Id.listSelectionChosenText).Text = text;
        // A later Initialize replaces this listener rather than adding a second one, since a view
        // keeps one click listener.
        this.ImageButton(Resource.Id.listSelectionChosenDelete).SetOnClickListener(new ActionClickListener(() => _presenter.OnDelete.Start()));
    }
}
