/*
 * Shows a list selection as a filter field above rows of check boxes or radio buttons, grouped by
 * folding categories. Initialize records whether several rows may be picked and sends each filter
 * edit to the presenter. UpdateList rebuilds all the rows and a map from position to button.
 * UpdateItemSelectedness uses that map to change one row's checked state without a rebuild, and
 * Close finishes the hosting activity.
 */
using Android.Content;
using Android.Util;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListSelection.List;

/// <summary>
/// A list to pick from, its categories folding in and out: a tap on a row picks it (or takes it out).
/// </summary>
public class ListSelectionListView : ControlBase, IListSelectionListView
{
    private IListSelectionListPresenter _presenter = null!;

    public ListSelectionListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListSelectionListPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Rebuilt with the rows on each UpdateList, so it holds only positions that are shown now.
    /// </summary>
    private readonly Dictionary<ListSelectionPosition, CompoundButton> _rows = new();
    private bool _allowMulti;

    public void Initialize(string title, IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, IListSelectionStrings strings,
        bool allowMulti, string searchFilter, bool makeItemStyleSpace, bool canUseCameraScanner, int totalAmount, bool takeFocus)
    {
        // Set before UpdateList runs, because Row reads it to choose the button type.
        _allowMulti = allowMulti;
        this.TextView(Resource.Id.listSelectionListTitle).Text = title;
        var filter = this.EditText(Resource.Id.listSelectionListFilter);
        filter.Text = searchFilter;
        // Subscribed after the text is set, so the starting filter is not sent to the presenter.
        filter.TextChanged += (_, e) => _presenter.OnChangeFilter.Start(e.Text.ToString());
        UpdateList(list, searchFilter);
    }

    public void UpdateList(IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, string searchFilter)
    {
        var rows = this.LinearLayout(Resource.Id.listSelectionListRows);
        // Views and map are cleared together, so no button from an earlier list stays reachable by
        // position.
        rows.RemoveAllViews();
        _rows.Clear();
        foreach (var item in list)
        {
            rows.AddView(item.Match(Category, Row));
        }
    }

    /// <summary>
    /// Rebuilds every row, taking the filter text currently in the field.
    /// </summary>
    public void UpdateList(IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, Presenter.Shared.UpdateRange rangeToReplace) =>
        UpdateList(list, this.EditText(Resource.Id.listSelectionListFilter).Text);

    private View Category(ListSelectionListCategory category)
    {
        var title = new TextView(Context) { Text = category.Title };
        title.SetOnClickListener(new ActionClickListener(() => _presenter.OnToggleCategory.Start(category.Category)));
        // A tap and a long press send different commands, both carrying the category key.
        title.SetOnLongClickListener(new ActionLongClickListener(() => _presenter.OnLongToggleCategory.Start(category.Category)));
        return title;
    }

    private View Row(ListSelectionListRow row)
    {
        // With allowMulti true each row is a CheckBox, otherwise a RadioButton.
        CompoundButton button = _allowMulti ? new global::Android.Widget.CheckBox(Context) : new RadioButton(Context);
        // Large text Bolt with small text M8 gives Bolt and M8 on two lines; empty small text
        // gives Bolt alone.
        button.Text = string.IsNullOrEmpty(row.SmallText) ? row.LargeText : row.LargeText + "\n" + row.SmallText;
        button.Checked = row.IsSelected;
        // The click sends only the row's position, not the new checked state.
        button.Click += (_, _) => _presenter.OnToggleSelected.Start(row.Position);
        // A duplicate position overwrites the earlier entry, leaving only the last button
        // reachable.
        _rows[row.Position] = button;
        return button;
    }

    public void UpdateItemSelectedness(ListSelectionPosition position, bool selected)
    {
        // A position that is not in the current rows is ignored.
        if (_rows.TryGetValue(position, out var button))
        {
            button.Checked = selected;
        }
    }

    /// <summary>
    /// Finishes the activity only when the context is one, as in ListSelectionFullscreenActivity;
    /// otherwise nothing happens.
    /// </summary>
    public void Close() => (Context as global::Android.App.Activity)?.Finish();
}
