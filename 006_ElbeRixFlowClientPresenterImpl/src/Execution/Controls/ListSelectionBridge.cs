/*
 * Adapts a list-selection item from the flow engine to the presenter's query and mutation
 * interfaces. The rows and their selection flags stay in the item, while _groups holds a filtered,
 * grouped view of them that UpdateFilter replaces. ToRow resolves every position against the
 * item's full row list. Select, Deselect and a matching scan call the value-changed callback, but
 * filter and collapse changes do not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using StrongItemStyleToColorConverter = ElbeRix.Flow.Client.Presenter.Shared.Branding.StrongItemStyleToColorConverter;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;

public class ListSelectionBridge : IListSelectionQuerist, IListSelectionMutator
{
    private FilteredListRowGroupCollection _groups;
    private readonly ListSelectionItem _item;
    private readonly Action _valueChangedAction;
    private readonly bool _hasRowStyles;
    private readonly StyleTemplateToColorCodeConverter _styleConverter = new(new StrongItemStyleToColorConverter());

    public ListSelectionBridge(ListSelectionItem item, Action valueChangedAction)
    {
        _item = item;
        _valueChangedAction = valueChangedAction;
        // Starts with an empty filter string, which SearchFilter reports until UpdateFilter runs.
        _groups = FilteredListRowGroupCollection.Create(_item.Rows, string.Empty);
        // Computed once here, so a style set on a row later does not change HasRowStyles.
        _hasRowStyles = _item.Rows.Any(r => !string.IsNullOrEmpty(r.Style));
    }

    public bool AllowMultiSelection() => _item.MultiSelect;
    public string SearchFilter() => _groups.Filter;

    public bool HasRowStyles() => _hasRowStyles;

    public void Select(ListSelectionPosition position) => Mutate(() => ToRow(position).IsSelected = true);
    public void Deselect(ListSelectionPosition position) => Mutate(() => ToRow(position).IsSelected = false);
    public string LargeTextOfRow(ListSelectionPosition position) => ToRow(position).LargeText;
    public IMaybe<ColorCode> ColorOfRow(ListSelectionPosition position) => _styleConverter.Get(ToRow(position).Style);
    public int NumberOfCategories() => _groups.Count;
    public IEnumerable<ListSelectionCategoryPosition> Categories() => _groups.Select(g => new ListSelectionCategoryPosition(g.Value.Group));

    /// <summary>
    /// A collapsed category reports no positions here and 0 in the next method, but
    /// GetTotalAmountOfItemsInCategory ignores collapsing. For example, a collapsed group of three
    /// rows gives 0 below and 3 from the total. An unknown category gives an empty sequence or 0.
    /// </summary>
    public IEnumerable<ListSelectionPosition> PositionsInCategory(ListSelectionCategoryPosition category) => IsCategoryCollapsed(category) ? Enumerable.Empty<ListSelectionPosition>() : GetCategory(category).Select(g => g.Rows).Otherwise(Enumerable.Empty<SelectableListRow>()).Select(row => new ListSelectionPosition(row.RowIndex));
    public int NumberOfPositionsInCategory(ListSelectionCategoryPosition category) => IsCategoryCollapsed(category) ? 0 : GetCategory(category).Select(g => g.Rows.Count).Otherwise(0);
    public int GetTotalAmountOfItemsInCategory(ListSelectionCategoryPosition category) => GetCategory(category).Select(g => g.Rows.Count).Otherwise(0);
    /// <summary>
    /// Selection is read from the item's full row list, not from the filtered groups, so the
    /// current filter does not change the result.
    /// </summary>
    public IEnumerable<ListSelectionPosition> SelectedPositions() => _item.Rows.SelectedIndices.Select(ToPosition);
    public bool HasSelection() => _item.Rows.SelectedIndices.Count > 0;
    public string SmallTextOfRow(ListSelectionPosition position) => ToRow(position).SmallText;

    public IMaybe<string> TitleOfCategory(ListSelectionCategoryPosition category)
    {
        var title = GetCategory(category).Select(g => g.Text).Otherwise(string.Empty);
        // A missing category and an empty title both come back as no title.
        return !string.IsNullOrEmpty(title) ? title.ToSome() : Actually.No<string>();
    }

    public void UpdateFilter(string value) => _groups = _groups.ChangeFilter(value);

    /// <summary>
    /// Notifies only after the change is applied, so listeners see the new state.
    /// </summary>
    private void Mutate(Action action) { action(); _valueChangedAction(); }

    private IMaybe<ListRowGroup<SelectableListRow>> GetCategory(ListSelectionCategoryPosition category) => _groups[category.Category].ToMaybe();

    private SelectableListRow ToRow(ListSelectionPosition position) => _item.Rows[position.Row];

    public ListSelectionPosition ToPosition(int index) => new(index);
    public bool IsSelected(ListSelectionPosition position) => _item.Rows[position.Row].IsSelected;

    /// <summary>
    /// Finds the row's group by its GroupText in the current filtered groups and compares that
    /// group's first row. For example, in a group holding rows 4 and 7, position 4 gives true and
    /// position 7 gives false. A group absent from the view, or one with no rows, gives false.
    /// </summary>
    public bool IsFirstItemOfCategory(ListSelectionPosition position)
    {
        var groupIndex = _groups.GetGroupIndex(ToRow(position).GroupText);
        if (groupIndex < 0) return false;
        var group = _groups[groupIndex];
        if (group == null) return false;
        return group.Rows.FirstOrNone().Match(row => row.RowIndex == position.Row, () => false);
    }

    public string Prompt() => _item.Prompt;
    public ListSelectionInstanceId InstanceIdentifier() => new(_item.Template.Identity.ToString());

    /// <summary>
    /// There are three outcomes. In single-select mode, more than one match hands the value to
    /// onFilterList and selects nothing. No match calls onNoMatch. Otherwise every match is
    /// selected, existing selections are left as they are, and onMatch runs before the
    /// value-changed callback.
    /// </summary>
    public void HandleScannedValue(string value, Action onMatch, Action onNoMatch, Action<string> onFilterList)
    {
        var matchingRows = FindAllMatchingRows(value).ToList();
        if (!AllowMultiSelection() && matchingRows.Count > 1)
        {
            onFilterList(value);
            return;
        }

        if (!matchingRows.Any())
            onNoMatch();

        foreach (var row in matchingRows)
            row.IsSelected = true;

        if (matchingRows.Any())
        {
            onMatch();
            _valueChangedAction();
        }
    }

    /// <summary>
    /// Uses the item's own matcher when the item handles scanning. Otherwise it matches a
    /// case-insensitive substring of LargeText, so a scan of "abc" matches a row whose text is
    /// "XABCY".
    /// </summary>
    private IEnumerable<SelectableListRow> FindAllMatchingRows(string scannedValue)
    {
        if (_item.HandlesScanning)
            return _item.MatchScannedValue(scannedValue).Rows;

        return _item.Rows.Where(r => r.LargeText.Contains(scannedValue, StringComparison.OrdinalIgnoreCase));
    }

    public bool IsCategoryCollapsed(ListSelectionCategoryPosition category) => _groups.IsCollapsed(category.Category);
    public void SetCategoryCollapsed(ListSelectionCategoryPosition category, bool collapsed) => _groups.SetCollapsed(category.Category, collapsed);

    /// <summary>
    /// Inline stays Inline, Full becomes OneLine, and any other option falls back to Default.
    /// </summary>
    public ListInlineMode Mode()
    {
        return _item.InlineOption switch
        {
            Engine.Model.UI.ListSelectionInlineOption.Inline => ListInlineMode.Inline,
            Engine.Model.UI.ListSelectionInlineOption.Full => ListInlineMode.OneLine,
            _ => ListInlineMode.Default
        };
    }

    public bool AllowEmpty() => _item.AllowEmpty;

    public int TotalAmountOfSelectableItems() => _item.Rows.Count;
}
