/*
 * Shows a read-only list grouped by categories. Initialize sets the prompt, then rebuilds the rows
 * container from the list, adding a plain text view for each category and one for each data row.
 * Rows with a link report taps to the presenter, along with the row's position.
 */
using Android.Content;
using Android.Util;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.List;

/// <summary>
/// A list that is only shown, by categories; a row with a link opens it when tapped.
/// </summary>
public class ListPresentationListView : ControlBase, IListPresentationListView
{
    private IListPresentationListPresenter _presenter = null!;

    public ListPresentationListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListPresentationListPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, IEnumerable<Either<ListPresentationListCategory, ListPresentationListRow>> list, bool hasRowStyles,
        int totalAmountOfDataRows, IListSelectionStrings strings)
    {
        this.TextView(Resource.Id.listPresentationListPrompt).Text = prompt;
        var rows = this.LinearLayout(Resource.Id.listPresentationListRows);
        // Clearing first keeps a repeated Initialize from stacking a second copy of the rows.
        rows.RemoveAllViews();
        foreach (var item in list)
        {
            // Match uses the first lambda for a category and Row for a data row, keeping the
            // list's order.
            rows.AddView(item.Match(category => new TextView(Context) { Text = category.Text }, Row));
        }
    }

    private View Row(ListPresentationListRow row)
    {
        // Large text Bolt with small text M8 gives Bolt and M8 on two lines; empty small text
        // gives just Bolt.
        var text = new TextView(Context) { Text = string.IsNullOrEmpty(row.SmallText) ? row.LargeText : row.LargeText + "\n" + row.SmallText };
        if (row.Hyperlink.IsSome())
        {
            // The lambda captures this row, so a tap sends this row's own position and not that of
            // a later row.
            text.SetOnClickListener(new ActionClickListener(() => _presenter.OnRowClick.Start(row.Position)));
        }
        return text;
    }
}
