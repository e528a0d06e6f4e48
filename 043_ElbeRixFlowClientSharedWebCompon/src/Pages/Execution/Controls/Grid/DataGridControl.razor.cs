/*
 * Renders a view-model-driven MudBlazor data grid by building the render tree by hand: a toolbar
 * with title, add/delete buttons and a search box, one column per header cell with display and
 * edit templates, and a pager. Rendering is gated by flags: ShouldRender refuses while a browser
 * size measurement is pending, and otherwise renders only when a flag is set or a new ControlId
 * appears. For a new ControlId, OnAfterRenderAsync asks a JavaScript module for the container
 * width, and GetElementSizeResponse receives it, has the view model compute its layout, restores
 * the stored rows per page and re-renders. Detail view models for the current page, which the edit
 * templates and keyboard focus logic depend on, are set up after view model changes, page changes
 * and row updates. Column widths and rows per page are kept in injected services keyed by the
 * model's ItemControlId.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor.Utilities;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid;
using ElbeRix.Flow.Client.SharedWebComponents.Components.CustomMenuSelection;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls.Grid;

/// <summary>
/// Grid control bound to a GridTableViewModel; all rendering, sizing and editing behaviour is
/// driven by that view model and the flags below.
/// </summary>
public class DataGridControl : BaseControl<GridTableViewModel>
{
    [Inject] private GridColumnSizingCacheService ColumnSizeCacheService { get; set; }
    [Inject] private GridCalculatedSizeState GridSizer { get; set; }
    [Inject] private IGridRowProvider GridRowProvider { get; set; }
    [Inject] private FocusManager FocusManager { get; set; }
    [Inject] private IColorHelper ColorHelper { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IDialogViewer DialogViewer { get; set; }
    [Inject] private IViewInjector ViewInjector { get; set; }

    /// <summary>
    /// Page-size choices handed to the pager; this holds the same array reference as
    /// NumberOfDataGridRows.NumberOfRows.
    /// </summary>
    private readonly int[] _sizes = NumberOfDataGridRows.NumberOfRows;
    /// <summary>
    /// Handle passed to JavaScript so the sizing script can call back into GetElementSizeResponse;
    /// created on first render and released in Dispose.
    /// </summary>
    private DotNetObjectReference<DataGridControl> _currentRef;
    /// <summary>
    /// Starts empty and is filled on first render; the sizing step in OnAfterRenderAsync is skipped
    /// while it holds no module.
    /// </summary>
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

    /// <summary>
    /// Forces "." as decimal separator so header widths become valid CSS such as "150.5px" even
    /// when the current culture would write "150,5".
    /// </summary>
    private NumberFormatInfo _dotSeperatedNumberFormatInfo = new NumberFormatInfo()
    {
        NumberDecimalSeparator = "."
    };

    /// <summary>
    /// We cruelly call action "Debounce" and then use it for
    ///  filtering/searching. 
    /// This is not the place to explain friendly humor in details.
    /// This is the _debounce magic, that works invisibly for a user.
    /// </summary>
    private Action _debounce;

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree; null until the grid has rendered once,
    /// so every use checks for null first.
    /// </summary>
    private MudDataGrid<GridRowViewModel> _dataGrid;

    /// <summary>
    /// Request to render on the next pass; set by view model and property changes or finished
    /// detail setup, and cleared at the start of each OnAfterRenderAsync.
    /// </summary>
    private bool _shouldRender = false;

    /// <summary>
    /// Set when the view model changes; cleared by SetupDetailViewModels only once both the grid
    /// and the rows exist, so setup is retried on later render passes until then.
    /// </summary>
    private bool _shouldSetupDetailViewModels = false;

    /// <summary>
    /// ControlId of the model whose size was last requested; a model with a different id forces a
    /// render, shows the loading state and starts a new size measurement.
    /// </summary>
    private Guid _lastRenderedElementId = Guid.Empty;

    /// <summary>
    /// True from the JavaScript size request until its response arrives; while true, rendering is
    /// refused and OnAfterRenderAsync stops early.
    /// </summary>
    private bool _awaitSizing = false;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Nothing is rendered without a view model.
        if (TryGetViewModel(out var model))
        {
            // Sequence numbers are fixed constants per call site, which Blazor's diffing relies
            // on; the nested builders use their own distinct ranges (25–68, 70–144, 146–149).
            __builder.OpenComponent<MudDataGrid<GridRowViewModel>>(0);
            __builder.AddComponentParameter(1, "tabindex", "0");
            __builder.AddComponentParameter(2, "id", model.ControlId.ToString());
            __builder.AddComponentParameter(3, "Items", model.Rows);
            __builder.AddComponentParameter(4, "HorizontalScrollbar", true);
            __builder.AddComponentParameter(5, "Virtualize", false);
            __builder.AddComponentParameter(6, "SortMode", SortMode.None);
            __builder.AddComponentParameter(7, "ShowColumnOptions", false);
            __builder.AddComponentParameter(8, "ShowMenuIcon", false);
            __builder.AddComponentParameter(9, "Filterable", false);
            __builder.AddComponentParameter(10, "FixedHeader", true);
            __builder.AddComponentParameter(11, "FixedFooter", true);
            __builder.AddComponentParameter(12, "Class", GridViewClass(model));
            __builder.AddComponentParameter(13, "Hideable", true);
            __builder.AddComponentParameter(14, "ColumnResizeMode", ResizeMode.Container);
            __builder.AddComponentParameter(15, "Bordered", true);
            __builder.AddComponentParameter(16, "Hover", true);
            __builder.AddComponentParameter(17, "EditMode", (DataGridEditMode?)DataGridEditMode.Cell);
            __builder.AddComponentParameter(18, "ReadOnly", false);
            // Lets the grid move keyboard focus into the toolbar search field by its id.
            __builder.AddComponentParameter(19, "OnFocusSearchRequested", EventCallback.Factory.Create(this, () => FocusSearch(model)));
            __builder.AddComponentParameter(20, "PageStateChanged", EventCallback.Factory.Create(this, PageStateChange));
            __builder.AddComponentParameter(21, "RowClick", EventCallback.Factory.Create<DataGridRowClickEventArgs<GridRowViewModel>>(this, RowClicked));
            // Loading shows only for a model that has not been sized yet and while no measurement
            // is in flight; once OnAfterRenderAsync records the id, the indicator goes away.
            __builder.AddComponentParameter(22, "Loading", model.ControlId != _lastRenderedElementId && !_awaitSizing);
            __builder.AddComponentParameter(23, "CellClicked", EventCallback.Factory.Create<DataGridCellClickedEventArgs<GridRowViewModel>>(this, CellClicked));
            __builder.AddAttribute(24, "ToolBarContent", (RenderFragment)(toolBarBuilder => BuildToolBarContent(toolBarBuilder, model)));
            __builder.AddAttribute(69, "Columns", (RenderFragment)(columnsBuilder => BuildColumns(columnsBuilder, model)));
            __builder.AddAttribute(145, "PagerContent", (RenderFragment)(pagerBuilder => BuildPagerContent(pagerBuilder, model)));
            // Keeps the grid instance so pagination, rows per page and rendered columns can be
            // read and changed from code.
            __builder.AddComponentReferenceCapture(150, grid => _dataGrid = (MudDataGrid<GridRowViewModel>)grid);
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Toolbar: title, then spacers, optional add and delete buttons, and the search field bound to
    /// the model's SearchFilter.
    /// </summary>
    private void BuildToolBarContent(RenderTreeBuilder builder, GridTableViewModel model)
    {
        builder.OpenComponent<MudBlazor.MudText>(25);
        builder.AddComponentParameter(26, "Typo", MudBlazor.Typo.h6);
        builder.AddComponentParameter(27, "Class", "nc-cell-none-break");
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, model.Title)));
        builder.CloseComponent();

        // Three flexible spacers push the buttons and search field toward the right edge after the
        // title.
        builder.OpenComponent<MudBlazor.MudSpacer>(31);
        builder.CloseComponent();
        builder.OpenComponent<MudBlazor.MudSpacer>(33);
        builder.CloseComponent();
        builder.OpenComponent<MudBlazor.MudSpacer>(35);
        builder.CloseComponent();

        if (model.AllowAdd)
        {
            builder.OpenComponent<MudBlazor.MudButton>(36);
            builder.AddComponentParameter(37, "Variant", MudBlazor.Variant.Text);
            builder.AddComponentParameter(38, "StartIcon", MudBlazor.Icons.Material.Filled.Add);
            builder.AddComponentParameter(39, "Color", MudBlazor.Color.Primary);
            builder.AddComponentParameter(40, "Class", "gridControlAddRow");
            builder.AddComponentParameter(41, "Style", "margin-right: 20px;");
            builder.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => model.AddRowCommand.Execute(e)));
            builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content => content.AddContent(44, model.AddText)));
            builder.CloseComponent();
        }

        if (model.AllowDelete)
        {
            builder.OpenComponent<MudBlazor.MudButton>(45);
            builder.AddComponentParameter(46, "Variant", MudBlazor.Variant.Text);
            builder.AddComponentParameter(47, "StartIcon", MudBlazor.Icons.Material.Filled.Delete);
            builder.AddComponentParameter(48, "Disabled", !model.DeleteEnabled);
            builder.AddComponentParameter(49, "Color", MudBlazor.Color.Error);
            builder.AddComponentParameter(50, "Class", "gridControlDeleteRow");
            builder.AddComponentParameter(51, "Style", "margin-right: 20px;");
            // Unlike the add command, which gets the mouse event, the delete command receives the
            // dialog viewer.
            builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => model.DeleteRowsCommand.Execute(DialogViewer)));
            builder.AddComponentParameter(53, "ChildContent", (RenderFragment)(content => content.AddContent(54, model.DeleteText)));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudBlazor.MudTextField<string>>(55);
        builder.AddComponentParameter(56, "id", model.ControlId.ToString() + "-search");
        // With Immediate set, every keystroke reaches DebounceSearch, while ValueChanged below
        // writes the text into SearchFilter; the filter command itself only runs through the
        // debounced wrapper.
        builder.AddComponentParameter(57, "TextChanged", EventCallback.Factory.Create<string>(this, DebounceSearch));
        builder.AddComponentParameter(58, "Immediate", true);
        builder.AddComponentParameter(59, "Placeholder", model.SearchText);
        builder.AddComponentParameter(60, "Adornment", MudBlazor.Adornment.Start);
        builder.AddComponentParameter(61, "AdornmentIcon", MudBlazor.Icons.Material.Filled.Search);
        builder.AddComponentParameter(62, "IconSize", MudBlazor.Size.Medium);
        builder.AddComponentParameter(63, "Class", "mt-0 gridControlSearchBar");
        builder.AddComponentParameter(64, "Variant", MudBlazor.Variant.Outlined);
        builder.AddComponentParameter(65, "Clearable", true);
        builder.AddComponentParameter(66, "Margin", MudBlazor.Margin.Dense);
        builder.AddComponentParameter(67, "Value", model.SearchFilter);
        builder.AddComponentParameter(68, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => model.SearchFilter = __value));
        builder.CloseComponent();
    }

    /// <summary>
    /// One grid column per header cell. The loop index is the position in Header.Cells and also
    /// indexes each row's Cells; edit logic shifts it by one when a selection column exists.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder, GridTableViewModel model)
    {
        if (model.Header != null)
        {
            foreach (var (header, index) in model.Header.Cells.Select((c, i) => (c, i)))
            {
                builder.OpenComponent<Column<GridRowViewModel>>(70);
                builder.AddComponentParameter(71, "Title", header.Text);
                builder.AddComponentParameter(72, "HeaderStyle", HeaderStyle(model, index));
                builder.AddComponentParameter(73, "Sortable", (bool?)header.IsSortable);
                builder.AddComponentParameter(74, "SortingDirection", GetSortDirection(header));
                // Sorting runs the header's ClickCommand, so the view model decides the order and
                // the grid only reflects it through SortingDirection.
                builder.AddComponentParameter(75, "SortFunc", () => header.ClickCommand.Execute(null));
                builder.AddComponentParameter(76, "CellClassFunc", (Func<GridRowViewModel, string>)(position => CellClass(model, index)));
                builder.AddComponentParameter(77, "CellStyleFunc", (Func<GridRowViewModel, string>)(x => CellStyle(model, x, index)));
                builder.AddComponentParameter(78, "MinWidth", GetMinWidth(header, index));
                builder.AddComponentParameter(79, "MaxWidth", GetMaxWidth(header, index));
                builder.AddComponentParameter(80, "IsEditable", header.IsEditable);
                // The new width goes into the cache, and HeaderStyle prefers the cached value over
                // the header's own width on later renders.
                builder.AddComponentParameter(81, "ColumnResized", EventCallback.Factory.Create<double>(this, e => HeaderColumnResized(e, index)));
                builder.AddAttribute(82, "HeaderTemplate", (RenderFragment<HeaderContext<GridRowViewModel>>)(context => headerBuilder => BuildHeaderTemplate(headerBuilder, model, header)));
                builder.AddAttribute(91, "CellTemplate", (RenderFragment<CellContext<GridRowViewModel>>)(context => cellBuilder => BuildCellTemplate(cellBuilder, header, index, context)));
                builder.AddAttribute(106, "EditTemplate", (RenderFragment<CellContext<GridRowViewModel>>)(context => editBuilder => BuildEditTemplate(editBuilder, model, index, context)));
                builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// A selection column shows a select-all toggle whose icon follows SelectedStatus, a
    /// DefaultStatic column shows an empty header, and every other column shows its header text.
    /// </summary>
    private void BuildHeaderTemplate(RenderTreeBuilder builder, GridTableViewModel model, GridHeaderCellViewModel header)
    {
        if (header.ColumnType == GridColumnType.Selection)
        {
            builder.OpenElement(83, "span");
            builder.AddAttribute(84, "style", "width: 100%;");
            builder.OpenComponent<MudBlazor.MudIconButton>(85);
            builder.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => model.ToggleSelectAllCommand.Execute(e)));
            builder.AddComponentParameter(87, "Icon", GetSelectAllIcon(model));
            builder.AddComponentParameter(88, "Color", MudBlazor.Color.Primary);
            builder.AddComponentParameter(89, "Style", "margin: -12px");
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (header.ColumnType != GridColumnType.DefaultStatic)
        {
            builder.AddContent(90, header.Text);
        }
    }

    /// <summary>
    /// Selection columns get a checkbox and DefaultStatic columns a radio-style checkbox, both
    /// bound to the row's IsSelected; the radio is disabled for rows that are not selectable.
    /// </summary>
    private void BuildCellTemplate(RenderTreeBuilder builder, GridHeaderCellViewModel header, int index, CellContext<GridRowViewModel> context)
    {
        if (header.ColumnType == GridColumnType.Selection)
        {
            builder.OpenComponent<MudBlazor.MudCheckBox<bool>>(92);
            builder.AddComponentParameter(93, "Color", MudBlazor.Color.Primary);
            builder.AddComponentParameter(94, "Style", "align-items: center");
            builder.AddComponentParameter(95, "Value", context.Item.IsSelected);
            builder.AddComponentParameter(96, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => context.Item.IsSelected = __value));
            builder.CloseComponent();
        }
        else if (header.ColumnType == GridColumnType.DefaultStatic)
        {
            builder.OpenComponent<MudBlazor.MudCheckBox<bool>>(97);
            builder.AddComponentParameter(98, "Disabled", !context.Item.IsSelectable());
            builder.AddComponentParameter(99, "CheckedIcon", MudBlazor.Icons.Material.Filled.RadioButtonChecked);
            builder.AddComponentParameter(100, "UncheckedIcon", MudBlazor.Icons.Material.Filled.RadioButtonUnchecked);
            builder.AddComponentParameter(101, "Style", "align-items: center");
            builder.AddComponentParameter(102, "Color", MudBlazor.Color.Primary);
            builder.AddComponentParameter(103, "Value", context.Item.IsSelected);
            builder.AddComponentParameter(104, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => context.Item.IsSelected = __value));
            builder.CloseComponent();
        }
        else
        {
            // Other columns display the row cell text; editing happens only through the
            // EditTemplate.
            builder.AddContent(105, context.Item.Cells[index].Text);
        }
    }

    /// <summary>
    /// Picks an editor from the row's detail view model. Rows without one, which are rows not yet
    /// set up for the current page, show their plain cell text instead.
    /// </summary>
    private void BuildEditTemplate(RenderTreeBuilder builder, GridTableViewModel model, int index, CellContext<GridRowViewModel> context)
    {
        if (model.GetDetailViewModel(context.Item.RowId).TryGetValue(out var detailViewModel) && model.Header != null)
        {
            // Detail column view models leave out the selection column, so with a selection column
            // grid column 3 maps to detail column 2; the same index builds the editor's element
            // id.
            int ColumnIndex() => model.Header.HasSelection ? index - 1 : index;

            if (detailViewModel.ColumnViewModels[ColumnIndex()] is GridTextCellViewModel textCellModel)
            {
                builder.OpenComponent<AutoSizeTextField>(107);
                builder.AddComponentParameter(108, "ControlId", CellId(detailViewModel.RowId, ColumnIndex()));
                builder.AddComponentParameter(109, "Model", textCellModel);
                builder.AddComponentParameter(110, "OnKeyUpEvent", (Action<KeyboardEventArgs>)(e => CellKeyUpEvent(e, detailViewModel, ColumnIndex())));
                builder.AddComponentParameter(111, "TextMode", model.Header.Cells[index].TextMode);
                builder.CloseComponent();
            }
            else if (detailViewModel.ColumnViewModels[ColumnIndex()] is GridNumericViewModel gridNumericViewModel)
            {
                builder.OpenComponent<MudBlazor.MudNumericField<decimal?>>(112);
                builder.AddComponentParameter(113, "id", CellId(detailViewModel.RowId, ColumnIndex()));
                builder.AddComponentParameter(114, "Immediate", true);
                builder.AddComponentParameter(115, "Margin", MudBlazor.Margin.Dense);
                builder.AddComponentParameter(116, "Variant", MudBlazor.Variant.Text);
                builder.AddComponentParameter(117, "Class", "nc-grid-numeric-field");
                builder.AddComponentParameter(118, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => CellKeyUpEvent(e, detailViewModel, ColumnIndex())));
                builder.AddComponentParameter(119, "Culture", CultureInfo.CurrentCulture);
                builder.AddComponentParameter(120, "Value", gridNumericViewModel.Value);
                builder.AddComponentParameter(121, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, __value => gridNumericViewModel.Value = __value));
                builder.CloseComponent();
            }
            else if (detailViewModel.ColumnViewModels[ColumnIndex()] is GridCheckboxViewModel gridCheckboxViewModel)
            {
                builder.OpenComponent<MudBlazor.MudCheckBox<bool>>(122);
                builder.AddComponentParameter(123, "id", CellId(detailViewModel.RowId, ColumnIndex()));
                builder.AddComponentParameter(124, "Color", MudBlazor.Color.Primary);
                builder.AddComponentParameter(125, "UncheckedColor", (MudBlazor.Color?)MudBlazor.Color.Default);
                builder.AddComponentParameter(126, "Dense", true);
                builder.AddComponentParameter(127, "Style", "align-items: center");
                builder.AddComponentParameter(128, "Value", gridCheckboxViewModel.IsChecked);
                builder.AddComponentParameter(129, "ValueChanged", EventCallback.Factory.Create<bool>(this, __value => gridCheckboxViewModel.IsChecked = __value));
                builder.CloseComponent();
            }
            else if (detailViewModel.ColumnViewModels[ColumnIndex()] is GridValueListCellViewModel gridValueListCellViewModel)
            {
                builder.OpenComponent<MenuSelection<GridValueListCellViewModel.ListItem>>(130);
                builder.AddComponentParameter(131, "id", CellId(detailViewModel.RowId, ColumnIndex()));
                builder.AddComponentParameter(132, "Value", gridValueListCellViewModel.SelectedItem);
                builder.AddComponentParameter(133, "SearchFunc", (Func<string, bool, Task<IEnumerable<GridValueListCellViewModel.ListItem>>>)((t, b) => FilterValueList(gridValueListCellViewModel, t, b)));
                // Blank or null values are shown as a zero-width space, so an entry never renders
                // as an empty string.
                builder.AddComponentParameter(134, "ToStringFunc", (Func<GridValueListCellViewModel.ListItem, string>)(e => string.IsNullOrWhiteSpace(e?.Value) ? "\u200B" : e.Value));
                builder.AddComponentParameter(135, "ValueChanged", EventCallback.Factory.Create<GridValueListCellViewModel.ListItem>(this, t => ValueListValueChanged(t, gridValueListCellViewModel)));
                builder.AddComponentParameter(136, "MaxItems", null);
                builder.AddComponentParameter(137, "Dense", true);
                builder.AddComponentParameter(138, "Margin", MudBlazor.Margin.Dense);
                builder.AddComponentParameter(139, "Variant", MudBlazor.Variant.Text);
                builder.AddComponentParameter(140, "SelectValueOnTab", true);
                builder.AddComponentParameter(141, "FireEnterOnOpen", false);
                // Enter in a value list moves focus down to the next row, the same way the text
                // and numeric editors do.
                builder.AddComponentParameter(142, "OnEnterKeyClicked", EventCallback.Factory.Create(this, () => CellEnterKeyClicked(detailViewModel, ColumnIndex())));
                builder.CloseComponent();
            }
            else
            {
                builder.AddContent(143, context.Item.Cells[index].Text);
            }
        }
        else
        {
            builder.AddContent(144, context.Item.Cells[index].Text);
        }
    }

    /// <summary>
    /// The pager offers the _sizes options and reports page-size changes to OnPagerStateChanged.
    /// </summary>
    private void BuildPagerContent(RenderTreeBuilder builder, GridTableViewModel model)
    {
        builder.OpenComponent<MudDataGridPager<GridRowViewModel>>(146);
        builder.AddComponentParameter(147, "PagerChanged", EventCallback.Factory.Create(this, OnPagerStateChanged));
        builder.AddComponentParameter(148, "PageSizeOptions", _sizes);
        builder.AddComponentParameter(149, "RowsPerPageString", model.RowsPerPageText);
        builder.CloseComponent();
    }

    /// <summary>
    /// A new model needs fresh columns and the first page, so rendered columns are cleared and the
    /// page is reset; render and detail setup are deferred to the next after-render pass.
    /// </summary>
    protected override void ViewModelChanged(GridTableViewModel model)
    {
        _dataGrid?.RenderedColumns.Clear();
        _dataGrid?.ResetCurrentPageToDefault();
        _shouldRender = true;
        _shouldSetupDetailViewModels = true;
    }

    /// <summary>
    /// Scrolls the control into view first, then moves focus to it.
    /// </summary>
    protected override async ValueTask TakeFocus()
    {
        await ScrollToControlAsync();
        await FocusControlAsync();
    }

    /// <summary>
    /// Element id "{row guid}-{detail column index}", shared by the edit templates, CellClicked and
    /// Enter navigation so focus can find the editor.
    /// </summary>
    private string CellId(GridRowId id, int index) => $"{id.Guid}-{index}";

    /// <summary>
    /// Ignores null arguments and empty key codes; Enter and NumpadEnter are matched
    /// case-insensitively and trigger moving down a row.
    /// </summary>
    private void CellKeyUpEvent(KeyboardEventArgs args, GridDetailViewModel detailModel, int index)
    {
        if (string.IsNullOrEmpty(args?.Code))
        {
            return;
        }

        if (args.Code.Equals("Enter", StringComparison.OrdinalIgnoreCase) || args.Code.Equals("NumpadEnter", StringComparison.OrdinalIgnoreCase))
        {
            CellEnterKeyClicked(detailModel, index);
        }
    }

    /// <summary>
    /// Finds the current row's position in model.Rows and focuses the editor in the same column of
    /// the next row. Nothing happens for the last row, for a next row without a detail view model,
    /// or when that cell is static.
    /// </summary>
    private void CellEnterKeyClicked(GridDetailViewModel detailModel, int index)
    {
        if (!TryGetViewModel(out var model))
        {
            return;
        }

        int currentRowIndex;

        var currentRowViewModel = model.Rows.FirstIndexOrNone(x => x.RowId.Equals(detailModel.RowId));

        if (!currentRowViewModel.TryGetValue(out currentRowIndex))
        {
            return;
        }

        // Example: with 5 rows and the current row at index 4, 5 > 5 is false, so there is no next
        // row.
        var nextRowIndex = model.Rows.Count > currentRowIndex + 1 ? Actually.Yes(model.Rows[currentRowIndex + 1].RowId) : Actually.No<GridRowId>();

        if (nextRowIndex.TryGetValue(out var nextRowId) && model.GetDetailViewModel(nextRowId).TryGetValue(out GridDetailViewModel nextRowDetailViewModel) && nextRowDetailViewModel.ColumnViewModels[index] is not GridStaticCellViewModel)
        {
            FocusManager?.FocusElement(CellId(nextRowDetailViewModel.RowId, index));
        }
    }

    /// <summary>
    /// Builds the same "-search" suffixed id the toolbar gives its search field.
    /// </summary>
    private void FocusSearch(ControlViewModel model)
    {
        FocusManager?.FocusElement((model.ControlId.ToString() + "-search"));
    }

    /// <summary>
    /// Maps header state to the grid's sort arrow: not sorted gives None, otherwise SortDescending
    /// chooses Descending or Ascending.
    /// </summary>
    private SortDirection GetSortDirection(GridHeaderCellViewModel model)
    {
        if (!model.IsSorted)
        {
            return SortDirection.None;
        }
        else if (!model.SortDescending)
        {
            return SortDirection.Ascending;
        }
        else
        {
            return SortDirection.Descending;
        }
    }

    /// <summary>
    /// Sort-key function: it reads the dictionary entry under the index as text, casts it to a row
    /// and takes that row's cell at the same index. Numeric columns yield a decimal parsed with the
    /// current culture, or null when parsing fails; other columns yield the text, and a missing
    /// view model yields an empty string.
    /// </summary>
    private Func<IDictionary<string, object>, int, object> SortBy
    {
        get
        {
            return (dict, index) =>
            {
                if (!TryGetViewModel(out var model))
                {
                    return string.Empty;
                }

                var cell = (dict[index.ToString()] as GridRowViewModel).Cells[index];

                if (model.Header.Cells[index].ColumnType == GridColumnType.Numeric)
                {
                    if (!decimal.TryParse(cell.Text, out var numeric))
                    {
                        return null;
                    }
                    return numeric;
                }
                else
                {
                    return cell.Text;
                }
            };
        }
    }

    /// <summary>
    /// True only when a view model exists and either of its two busy indicators is set.
    /// </summary>
    private bool IsBusy => TryGetViewModel(out var model) && (model.IsBusy || model.BusyState);

    private string GridViewClass(GridTableViewModel model) => "nc-grid-component";

    /// <summary>
    /// Builds the cell's CSS classes. Example: a single-line right-aligned text column gives
    /// "nc-cell-none-break nc-cell-align-right", while a non-multiline checkbox column gets neither
    /// break class.
    /// </summary>
    private string CellClass(GridTableViewModel model, int index)
    {
        var builder = new CssBuilder();

        // Note: CSS `white-space: nowrap` currently has no equivalent in MudBlazor
        //       Implemented with the classes `nc-cell-break`, `nc-cell-none-break`
        //       and modified html element width styling in `wwwroot/app.css`.
        if (model.Header.Cells[index].TextMode != ColumnTextMode.MultilineDisplay
            && model.Header.Cells[index].ColumnType != GridColumnType.Checkbox
            && model.Header.Cells[index].ColumnType != GridColumnType.Selection
            && model.Header.Cells[index].ColumnType != GridColumnType.DefaultStatic)
        {
            builder.AddClass("nc-cell-none-break");
        }
        else if (model.Header.Cells[index].TextMode == ColumnTextMode.MultilineDisplay)
        {
            builder.AddClass("nc-cell-break");
        }

        if (model.Header.Cells[index].TextAlignment == TextAlignment.Right)
        {
            builder.AddClass("nc-cell-align-right");
        }

        return builder.Build();
    }

    /// <summary>
    /// Cell inline style: an optional background colour with a contrasting text colour, centred and
    /// clipped content for checkbox-like columns, and padding derived from the row height.
    /// </summary>
    private string CellStyle(GridTableViewModel viewModel, GridRowViewModel rowModel, int index)
    {
        var builder = new StyleBuilder();

        var cellViewModel = rowModel.Cells[index];

        // A cell colour is optional; without one the grid's default colours apply.
        if (cellViewModel.CellColor.TryGetValue(out var color))
        {
            builder.AddStyle("background-color: " + color.ToWebColor());
            builder.AddStyle("color: " + ColorHelper.GetContrastRgbColor(color.ToWebColor()));
        }

        if (viewModel.Header.Cells[index].ColumnType == GridColumnType.Checkbox || viewModel.Header.Cells[index].ColumnType == GridColumnType.Selection || viewModel.Header.Cells[index].ColumnType == GridColumnType.DefaultStatic)
        {
            builder.AddStyle("overflow: hidden");
            builder.AddStyle("text-align: center");
        }

        // Note: We must reverse the spacing calculation we made in Presenter
        //       to pass on the correct spacing value as seen in the web GUI.
        var spaceX = GridSpacingHelper.SidePadding(viewModel.RowHeight);
        var spaceY = GridSpacingHelper.HeightPadding(viewModel.RowHeight);
        builder.AddStyle($"padding: {spaceY}px {spaceX}px");

        return builder.Build();
    }

    /// <summary>
    /// Header inline style. The width comes from the resize cache for this control and column when
    /// present, else from the header cell; right alignment and selection centring are checked
    /// separately, so both can be added.
    /// </summary>
    private string HeaderStyle(GridTableViewModel viewModel, int index)
    {
        var builder = new StyleBuilder();

        var width = ColumnSizeCacheService.GetColumnSize(viewModel.ItemControlId, index).TryGetValue(out var cachedWidth)
            ? cachedWidth
            : viewModel.Header.Cells[index].Width;

        builder.AddStyle("width: " + width.ToString(_dotSeperatedNumberFormatInfo) + "px");

        if (viewModel.Header.Cells[index].TextAlignment == TextAlignment.Right)
        {
            builder.AddStyle("text-align: right");
        }
        if (viewModel.Header.Cells[index].ColumnType == GridColumnType.Selection)
        {
            builder.AddStyle("text-align: center");
        }

        // Note: We must reverse the spacing calculation we made in Presenter
        //       to pass on the correct spacing value as seen in the web GUI.
        var spaceX = GridSpacingHelper.SidePadding(viewModel.RowHeight);
        var spaceY = GridSpacingHelper.HeightPadding(viewModel.RowHeight);
        builder.AddStyle($"padding: {spaceY}px {spaceX}px");


        return builder.Build();
    }

    /// <summary>
    /// Minimum column width: 48 for selection and DefaultStatic columns, otherwise 28, plus side
    /// padding on both sides; for example, side padding 8 gives 64 or 44. Returns 0 without a view
    /// model.
    /// </summary>
    private double GetMinWidth(GridHeaderCellViewModel header, int index)
    {
        if (!TryGetViewModel(out var viewModel))
        {
            return 0;
        }

        if (header.ColumnType is GridColumnType.DefaultStatic or GridColumnType.Selection)
        {
            return 48 + (GridSpacingHelper.SidePadding(viewModel.RowHeight) * 2);
        }
        return 28 + (GridSpacingHelper.SidePadding(viewModel.RowHeight) * 2);
    }

    /// <summary>
    /// Selection and DefaultStatic columns are capped at their header width; all other columns get
    /// no maximum.
    /// </summary>
    private double? GetMaxWidth(GridHeaderCellViewModel header, int index)
    {
        if (header.ColumnType is GridColumnType.DefaultStatic or GridColumnType.Selection)
        {
            return header.Width;
        }

        return null;
    }

    /// <summary>
    /// Stores a user-resized width per ItemControlId and column index; nothing is stored without a
    /// view model.
    /// </summary>
    private void HeaderColumnResized(double size, int index)
    {
        if (TryGetViewModel(out var model))
        {
            ColumnSizeCacheService.AddColumnSize(model.ItemControlId, index, size);
        }
    }

    /// <summary>
    /// Asks the model to set up detail view models for the grid's current page and page size. The
    /// flag is cleared before awaiting, so an after-render pass during the await does not start a
    /// second setup; afterwards a render is requested.
    /// </summary>
    private async Task SetupDetailViewModels(GridTableViewModel model)
    {
        if (_dataGrid == null || model.Rows == null)
        {
            return;
        }

        _shouldSetupDetailViewModels = false;
        var rowsPerPage = _dataGrid.RowsPerPage;
        var currentPage = _dataGrid.CurrentPage;
        await model.SetupDetailViewModels(rowsPerPage, currentPage);

        _shouldRender = true;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Never renders while a size measurement is pending; otherwise renders when flagged or when
    /// the model's ControlId differs from the last sized one.
    /// </summary>
    protected override bool ShouldRender()
    {
        if (_awaitSizing)
        {
            return false;
        }

        return _shouldRender || (TryGetViewModel(out var model) && _lastRenderedElementId != model.ControlId);
    }

    /// <summary>
    /// After each render: load the sizing module once, start a size measurement for a new model, or
    /// else process pending render and detail-setup requests.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Cleared first so that only requests made during this pass, or after it, cause another
        // render.
        _shouldRender = false;



        if (firstRender)
        {
            // The module and the .NET callback handle are created once and reused for every later
            // measurement.
            _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ElementSizing.js");

            _currentRef = DotNetObjectReference.Create(this);
        }

        // A measurement is in flight; GetElementSizeResponse finishes the work.
        if (_awaitSizing)
        {
            return;
        }

        // The flag and id are set before the JavaScript call, so render passes during the await
        // already see the sizing state and do not request again.
        if (TryGetViewModel(out var model) && _module.TryGetValue(out var module) && _lastRenderedElementId != (model.ControlId) && model.Rows != null)
        {
            _awaitSizing = true;
            _lastRenderedElementId = model.ControlId;

            // Asks the script to measure userStepInlineContainer; the width arrives later through
            // GetElementSizeResponse on _currentRef.
            await module.InvokeVoidAsync("getElementSizeAsync", "userStepInlineContainer", _currentRef);

            //Run this after the initial Sizing
            if (_dataGrid != null)
            {
                // Restores the rows per page stored for this control.
                await _dataGrid.SetRowsPerPageAsync(GridRowProvider.GetRowsPerPage(model.ItemControlId));
            }

            return;
        }

        if (_shouldRender)
        {
            await InvokeAsync(StateHasChanged);
        }

        // Detail setup runs only after the grid exists, because it reads the grid's paging state.
        if (_shouldSetupDetailViewModels)
        {
            if (TryGetViewModel(out var ddd))
            {
                await SetupDetailViewModels(ddd);
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Callback from the sizing script. It subtracts 32 from the measured width (1032 becomes
    /// 1000), stores that value and has the model compute its layout, reapplies the stored rows per
    /// page, then ends the waiting state and renders.
    /// </summary>
    [JSInvokable("GetElementSizeResponse")]
    public async void GetElementSizeResponse(int size)
    {
        if (!TryGetViewModel(out var model))
        {
            return;
        }

        GridSizer.Set(size - 32);
        await model.CalculateLayoutSize(size - 32);

        //Run this after the initial Sizing
        if (_dataGrid != null)
        {
            await _dataGrid.SetRowsPerPageAsync(GridRowProvider.GetRowsPerPage(model.ItemControlId));
        }

        _awaitSizing = false;
        _shouldRender = true;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Stores the chosen item on the cell's view model.
    /// </summary>
    private void ValueListValueChanged(GridValueListCellViewModel.ListItem selected, GridValueListCellViewModel cellViewModel)
    {
        cellViewModel.SelectedItem = selected;
    }

    /// <summary>
    /// Starts detail setup for the newly shown page; the returned task is not awaited here, so the
    /// handler returns before setup finishes.
    /// </summary>
    private void PageStateChange()
    {
        if (TryGetViewModel(out var model))
        {
            SetupDetailViewModels(model);
        }
    }

    /// <summary>
    /// Row clicks change selection only for read-only, selectable rows. In Single mode a selected
    /// row is deselected; otherwise the row is selected, so in other modes a click never deselects.
    /// </summary>
    private void RowClicked(DataGridRowClickEventArgs<GridRowViewModel> args)
    {
        if (args.Item == null)
        {
            return;
        }

        if (!args.Item.IsReadOnly)
        {
            return;
        }

        if (!args.Item.IsSelectable())
        {
            return;
        }

        if (!TryGetViewModel(out var model))
        {
            return;
        }

        if (args.Item.IsSelected && model.SelectionMode == GridSelectionMode.Single)
        {
            args.Item.IsSelected = false;
        }
        else
        {
            args.Item.IsSelected = true;
        }
    }

    /// <summary>
    /// Maps the grid column to a detail column; with a selection column, index 0 becomes -1 and is
    /// ignored. Static cells are ignored, checkbox cells toggle directly, and any other editor
    /// receives focus through its element id.
    /// </summary>
    private async Task CellClicked(DataGridCellClickedEventArgs<GridRowViewModel> args)
    {
        if (!TryGetViewModel(out var model))
        {
            return;
        }

        var columnIndex = model.Header.HasSelection ? args.ColumnIndex - 1 : args.ColumnIndex;

        if (columnIndex < 0)
        {
            return;
        }

        if (model.GetDetailViewModel(args.Item.RowId).TryGetValue(out var detailViewModel))
        {
            if (detailViewModel.ColumnViewModels[columnIndex] is GridStaticCellViewModel)
            {
                return;
            }

            if (detailViewModel.ColumnViewModels[columnIndex] is GridCheckboxViewModel gridCheckbox)
            {
                gridCheckbox.IsChecked = !gridCheckbox.IsChecked;
            }
            else
            {
                await FocusManager.FocusElement(CellId(detailViewModel.RowId, columnIndex));
            }
        }
    }

    /// <summary>
    /// Stores the pager's current page size for this control so it is restored on the next sizing.
    /// </summary>
    public void OnPagerStateChanged()
    {
        if (_dataGrid != null)
        {
            NumberOfRowsStateChange(_dataGrid.RowsPerPage);
        }
    }

    /// <summary>
    /// Nothing is stored without a view model.
    /// </summary>
    private void NumberOfRowsStateChange(int numberOfRows)
    {
        if (!TryGetViewModel(out var model))
        {
            return;
        }

        GridRowProvider.PutRowsPerPage(model.ItemControlId, numberOfRows);
    }

    /// <summary>
    /// Empty input or the first search lists every item; otherwise items whose value contains the
    /// text, ignoring case, are kept, and items with a null value are excluded.
    /// </summary>
    private Task<IEnumerable<GridValueListCellViewModel.ListItem>> FilterValueList(GridValueListCellViewModel cellViewModel, string value, bool firstSearch)
    {
        if (string.IsNullOrEmpty(value) || firstSearch)
        {
            return Task.FromResult(cellViewModel.Items.AsEnumerable());
        }

        return Task.FromResult(cellViewModel.Items.Where(e => e.Value != null && e.Value.Contains(value, StringComparison.InvariantCultureIgnoreCase)));
    }

    /// <summary>
    /// Wraps RefreshSearchResult with ActionExtensions.Debounce and 250 once, then calls that one
    /// wrapper on every text change, so repeated calls share its state.
    /// </summary>
    private void DebounceSearch()
    {
        if (_debounce == null)
        {
            _debounce = ActionExtensions.Debounce(RefreshSearchResult, 250);
        }

        _debounce();

        // Runs the model's filter command, which works on the SearchFilter already written by
        // ValueChanged.
        void RefreshSearchResult()
        {
            if (TryGetViewModel(out var model))
            {
                model.FilterCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// Selects the select-all icon's SVG markup from SelectedStatus, with separate markup for
    /// Selected, Indeterminate and Deselected and a fallback for any other value.
    /// </summary>
    private string GetSelectAllIcon(GridTableViewModel model)
                => model.SelectedStatus switch
                {
                    SelectednessStatus.Selected =>
                        @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M19 3H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-8.29 13.29c-.39.39-1.02.39-1.41 0L5.71 12.7c-.39-.39-.39-1.02 0-1.41.39-.39 1.02-.39 1.41 0L10 14.17l6.88-6.88c.39-.39 1.02-.39 1.410 .39.39.39 1.02 0 1.41l-7.58 7.59z""/>".Replace("1.410 .39.39.39", "1.41 0 .39.39.39"),

                    SelectednessStatus.Indeterminate =>
                        @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 3H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-3 10H8c-.55 0-1-.45-1-1s.45-1 1-1h8c.55 0 1 .45 1 1s-.45 1-1 1z""/>",

                    SelectednessStatus.Deselected =>
                        @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M18 19H6c-.55 0-1-.45-1-1V6c0-.55.45-1 1-1h12c.55 0 1 .45 1 1v12c0 .55-.45 1-1 1zm1-16H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z""/>",

                    _ =>
                       @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M19 5v14H5V5h14m0-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z""/>"
                };

    /// <summary>
    /// Any property except BusyState requests a render; UpdateRows also rebuilds detail view models
    /// first. StateHasChanged is always called, but ShouldRender can still refuse.
    /// </summary>
    protected override async void OnPropertyChanged(object b, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Parsed as (PropertyName == "BusyState") == false, so it is true for every other property
        // name.
        if (e.PropertyName == nameof(GridTableViewModel.BusyState) == false)
        {
            _shouldRender = true;
        }

        if (e.PropertyName == nameof(GridTableViewModel.UpdateRows) && TryGetViewModel(out var model))
        {
            await SetupDetailViewModels(model);
        }

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Releases the JavaScript module and the .NET callback handle and resets both fields, so a
    /// second call finds nothing left to release.
    /// </summary>
    protected override async ValueTask Dispose(GridTableViewModel model)
    {
        if (_module.TryGetValue(out var module))
        {
            await module.DisposeAsync();

            _module = Actually.No<IJSObjectReference>();
        }

        if (_currentRef != null)
        {
            _currentRef.Dispose();
            _currentRef = null;
        }
    }
}
