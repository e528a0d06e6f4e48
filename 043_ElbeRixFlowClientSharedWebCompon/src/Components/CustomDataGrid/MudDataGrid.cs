/*
 * Draws a paged HTML table in MudBlazor's table classes from child column components. The grid
 * cascades itself to its Columns fragment. Each Column registers through AddColumn when it is
 * initialized and leaves the list when it is disposed. Columns draw nothing themselves: the grid
 * reads their parameters to build the header and cells. The body shows the slice of Items picked
 * by CurrentPage and RowsPerPage, and clicks go to the row and cell callbacks or to a column's
 * sort function. The pager sits in PagerContent, gets the grid from the same cascade and changes
 * pages through NavigateTo and SetRowsPerPageAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid
{
    /// <summary>The row a cell template draws.</summary>
    public class CellContext<T>(T item)
    {
        public T Item { get; } = item;
    }

    /// <summary>The grid a header template draws for.</summary>
    public class HeaderContext<T>(MudDataGrid<T> dataGrid)
    {
        public MudDataGrid<T> DataGrid { get; } = dataGrid;
    }

    /// <summary>
    /// RowIndex counts from the first item of Items, not from the top of the shown page. At 10 rows
    /// per page, the first row of page index 2 has RowIndex 20.
    /// </summary>
    public class DataGridRowClickEventArgs<T>(MouseEventArgs mouseEventArgs, T item, int rowIndex) : EventArgs
    {
        public MouseEventArgs MouseEventArgs { get; } = mouseEventArgs;
        public T Item { get; } = item;
        public int RowIndex { get; } = rowIndex;
    }

    /// <summary>
    /// ColumnIndex is the column's position in RenderedColumns, which is the order in which the
    /// columns registered.
    /// </summary>
    public class DataGridCellClickedEventArgs<T>(T item, int columnIndex) : EventArgs
    {
        public T Item { get; } = item;
        public int ColumnIndex { get; } = columnIndex;
    }

    /// <summary>
    /// One column of the grid: its header and the templates its cells are drawn with (the edit
    /// template for editable columns while the grid edits cells).
    /// </summary>
    public class Column<T> : ComponentBase, IDisposable
    {
        /// <summary>
        /// Filled by the cascade the grid wraps around its Columns. When the column is used outside
        /// a grid this is null, and the column then registers nowhere.
        /// </summary>
        [CascadingParameter] public MudDataGrid<T> DataGrid { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string HeaderStyle { get; set; }
        /// <summary>
        /// Only true makes the header clickable; null and false both leave the header without a
        /// click handler.
        /// </summary>
        [Parameter] public bool? Sortable { get; set; }
        [Parameter] public SortDirection SortingDirection { get; set; }
        [Parameter] public Action SortFunc { get; set; }
        /// <summary>
        /// The result is appended after "mud-table-cell " in the cell's class. A null function or a
        /// null result leaves only that class.
        /// </summary>
        [Parameter] public Func<T, string> CellClassFunc { get; set; }
        [Parameter] public Func<T, string> CellStyleFunc { get; set; }
        [Parameter] public double? MinWidth { get; set; }
        [Parameter] public double? MaxWidth { get; set; }
        [Parameter] public bool IsEditable { get; set; }
        [Parameter] public EventCallback<double> ColumnResized { get; set; }
        [Parameter] public RenderFragment<HeaderContext<T>> HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<CellContext<T>> CellTemplate { get; set; }
        /// <summary>
        /// Drawn in place of CellTemplate only while the grid's EditMode is Cell, the grid is not
        /// ReadOnly and IsEditable is set.
        /// </summary>
        [Parameter] public RenderFragment<CellContext<T>> EditTemplate { get; set; }

        /// <summary>
        /// The order of registration decides the column order in the header and in every row. Each
        /// registration makes the grid draw again.
        /// </summary>
        protected override void OnInitialized() => DataGrid?.AddColumn(this);

        /// <summary>
        /// Once removed, the column gets no header and no cells in the grid's later renders.
        /// </summary>
        public void Dispose() => DataGrid?.RenderedColumns.Remove(this);

        /// <summary>
        /// Draws nothing here; the grid draws this column's header and cells from its parameters.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }

    /// <summary>
    /// The web client's data grid: MudBlazor's table look, the rows of one page at a time, a cell
    /// click reported with its column, header clicks handed to the column's sort function (the
    /// grid sorts nothing itself) and a pager below.
    /// </summary>
    public class MudDataGrid<T> : ComponentBase
    {
        /// <summary>
        /// Enumerated anew by each PageCount read and each render, so a lazy sequence runs again
        /// every time.
        /// </summary>
        [Parameter] public IEnumerable<T> Items { get; set; } = [];
        [Parameter] public bool HorizontalScrollbar { get; set; }
        [Parameter] public bool Virtualize { get; set; }
        [Parameter] public SortMode SortMode { get; set; }
        [Parameter] public bool ShowColumnOptions { get; set; }
        [Parameter] public bool ShowMenuIcon { get; set; }
        [Parameter] public bool Filterable { get; set; }
        [Parameter] public bool FixedHeader { get; set; }
        [Parameter] public bool FixedFooter { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public bool Hideable { get; set; }
        [Parameter] public ResizeMode ColumnResizeMode { get; set; }
        [Parameter] public bool Bordered { get; set; }
        [Parameter] public bool Hover { get; set; }
        [Parameter] public DataGridEditMode? EditMode { get; set; }
        [Parameter] public bool ReadOnly { get; set; }
        [Parameter] public bool Loading { get; set; }
        [Parameter] public EventCallback OnFocusSearchRequested { get; set; }
        [Parameter] public EventCallback PageStateChanged { get; set; }
        [Parameter] public EventCallback<DataGridRowClickEventArgs<T>> RowClick { get; set; }
        [Parameter] public EventCallback<DataGridCellClickedEventArgs<T>> CellClicked { get; set; }
        [Parameter] public RenderFragment ToolBarContent { get; set; }
        [Parameter] public RenderFragment Columns { get; set; }
        [Parameter] public RenderFragment PagerContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> UserAttributes { get; set; }

        public List<Column<T>> RenderedColumns { get; } = new();

        /// <summary>
        /// SetRowsPerPageAsync keeps this at 1 or more, so the division in PageCount never divides
        /// by zero.
        /// </summary>
        public int RowsPerPage { get; private set; } = 10;

        public int CurrentPage { get; private set; }

        /// <summary>
        /// Never less than 1. For example, 23 items at 10 rows give ceil(2.3) = 3 pages, and 0
        /// items give 1 page.
        /// </summary>
        public int PageCount => Math.Max(1, (int)Math.Ceiling(Items.Count() / (double)RowsPerPage));

        internal void AddColumn(Column<T> column)
        {
            RenderedColumns.Add(column);
            // Redraws the grid, so the header and cells pick up the column that was just added.
            StateHasChanged();
        }

        public async Task SetRowsPerPageAsync(int rowsPerPage)
        {
            RowsPerPage = Math.Max(1, rowsPerPage);
            // Pulls the page back inside the new page count. For example, 23 items on page index 2
            // at 10 rows, switched to 25 rows, give 1 page, so CurrentPage becomes 0.
            CurrentPage = Math.Min(CurrentPage, PageCount - 1);
            await PageStateChanged.InvokeAsync();
            StateHasChanged();
        }

        public async Task NavigateTo(int page)
        {
            // PageCount - 1 is at least 0, so the clamp always has a valid range. A request for
            // page -1 gives 0, and page 5 of 3 pages gives 2.
            CurrentPage = Math.Clamp(page, 0, PageCount - 1);
            await PageStateChanged.InvokeAsync();
            StateHasChanged();
        }

        /// <summary>
        /// Sets the page without raising PageStateChanged and without redrawing; page 0 shows at
        /// the next render.
        /// </summary>
        public void ResetCurrentPageToDefault() => CurrentPage = 0;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<MudDataGrid<T>>>(0);
            builder.AddComponentParameter(1, "Value", this);
            // IsFixed tells Blazor that the value never changes, so the columns and the pager are
            // not subscribed to changes of the grid.
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b =>
            {
                // The columns render inside the cascade and ahead of the table, so they receive
                // the grid and register with it. They add no markup of their own.
                b.AddContent(4, Columns);
                b.OpenElement(5, "div");
                // The class attribute is added after these attributes, and the later one wins, so
                // a "class" passed in UserAttributes is replaced.
                b.AddMultipleAttributes(6, UserAttributes);
                b.AddAttribute(7, "class", $"mud-table mud-data-grid mud-table-dense {(Bordered ? "mud-table-bordered" : "")} {(Hover ? "mud-table-hover" : "")} {Class}");
                b.OpenElement(8, "div");
                b.AddAttribute(9, "class", "mud-toolbar mud-table-toolbar");
                b.AddContent(10, ToolBarContent);
                b.CloseElement();
                b.OpenElement(11, "div");
                b.AddAttribute(12, "class", "mud-table-container");
                // A null value leaves out the style attribute entirely.
                b.AddAttribute(13, "style", HorizontalScrollbar ? "overflow-x: auto" : null);
                b.OpenElement(14, "table");
                b.AddAttribute(15, "class", "mud-table-root");
                BuildHeader(b);
                BuildBody(b);
                b.CloseElement();
                b.CloseElement();
                b.OpenElement(16, "div");
                b.AddAttribute(17, "class", "mud-table-pagination");
                b.AddContent(18, PagerContent);
                b.CloseElement();
                b.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder b)
        {
            b.OpenElement(20, "thead");
            b.AddAttribute(21, "class", "mud-table-head");
            b.OpenElement(22, "tr");
            b.AddAttribute(23, "class", "mud-table-row");
            foreach (var column in RenderedColumns)
            {
                b.OpenElement(24, "th");
                b.AddAttribute(25, "class", "mud-table-cell");
                b.AddAttribute(26, "style", column.HeaderStyle);
                // Both a true Sortable and a non-null SortFunc are needed before the header gets a
                // click handler.
                if (column.Sortable == true && column.SortFunc != null)
                {
                    b.AddAttribute(27, "onclick", EventCallback.Factory.Create(this, column.SortFunc));
                }

                if (column.HeaderTemplate != null)
                {
                    // A header template takes the place of the Title text.
                    b.AddContent(28, column.HeaderTemplate(new HeaderContext<T>(this)));
                }
                else
                {
                    b.AddContent(29, column.Title);
                }

                b.CloseElement();
            }

            b.CloseElement();
            b.CloseElement();
        }

        private void BuildBody(RenderTreeBuilder b)
        {
            b.OpenElement(30, "tbody");
            b.AddAttribute(31, "class", "mud-table-body");
            // Starts at the absolute index of the page's first item. At page index 1 with 10 rows,
            // this is 10.
            var rowIndex = CurrentPage * RowsPerPage;
            foreach (var item in Items.Skip(CurrentPage * RowsPerPage).Take(RowsPerPage))
            {
                // Copies the index before it is incremented, so each row's click handler keeps its
                // own value.
                var index = rowIndex++;
                b.OpenElement(32, "tr");
                // Items serve as render keys, and Blazor rejects two siblings with the same key,
                // so the items on one page have to be distinct.
                b.SetKey(item);
                b.AddAttribute(33, "class", "mud-table-row");
                b.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => RowClick.InvokeAsync(new DataGridRowClickEventArgs<T>(e, item, index))));
                for (var c = 0; c < RenderedColumns.Count; c++)
                {
                    var column = RenderedColumns[c];
                    // A copy of the loop variable: a for loop shares c across iterations, so a
                    // closure over c would see its final value.
                    var columnIndex = c;
                    var editing = EditMode == DataGridEditMode.Cell && !ReadOnly && column.IsEditable && column.EditTemplate != null;
                    b.OpenElement(35, "td");
                    b.AddAttribute(36, "class", "mud-table-cell " + column.CellClassFunc?.Invoke(item));
                    b.AddAttribute(37, "style", column.CellStyleFunc?.Invoke(item));
                    // A click on a cell also reaches the row's handler as the DOM event bubbles,
                    // so both CellClicked and RowClick are raised.
                    b.AddAttribute(38, "onclick", EventCallback.Factory.Create(this, () => CellClicked.InvokeAsync(new DataGridCellClickedEventArgs<T>(item, columnIndex))));
                    // With no template for the chosen mode, the cell is left empty.
                    b.AddContent(39, (editing ? column.EditTemplate : column.CellTemplate)?.Invoke(new CellContext<T>(item)));
                    b.CloseElement();
                }

                b.CloseElement();
            }

            b.CloseElement();
        }
    }

    /// <summary>The pager below the grid: rows per page and the page buttons.</summary>
    public class MudDataGridPager<T> : ComponentBase
    {
        /// <summary>
        /// Set through the cascade because the pager is placed inside the grid's PagerContent.
        /// </summary>
        [CascadingParameter] public MudDataGrid<T> DataGrid { get; set; }
        [Parameter] public EventCallback PagerChanged { get; set; }
        [Parameter] public int[] PageSizeOptions { get; set; } = [10, 25, 50];
        [Parameter] public string RowsPerPageString { get; set; } = "Rows per page:";

        private async Task Go(int page)
        {
            await DataGrid.NavigateTo(page);
            await PagerChanged.InvokeAsync();
        }

        private async Task Size(int size)
        {
            await DataGrid.SetRowsPerPageAsync(size);
            await PagerChanged.InvokeAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            // Outside a grid, the pager draws nothing.
            if (DataGrid == null)
            {
                return;
            }

            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "mud-table-pagination-toolbar");
            b.AddContent(2, RowsPerPageString + " ");
            b.OpenElement(3, "select");
            b.AddAttribute(4, "value", DataGrid.RowsPerPage);
            // The option values are the ints from PageSizeOptions, so the selected string parses
            // back to one of them.
            b.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Size(int.Parse((string)e.Value))));
            foreach (var option in PageSizeOptions)
            {
                b.OpenElement(6, "option");
                b.AddAttribute(7, "value", option);
                b.AddContent(8, option);
                b.CloseElement();
            }

            b.CloseElement();
            b.OpenElement(9, "button");
            // On the first page this asks for page -1, and NavigateTo clamps it to 0. The next
            // button is clamped the same way at the last page.
            b.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, () => Go(DataGrid.CurrentPage - 1)));
            b.AddContent(11, "‹");
            b.CloseElement();
            // Shown one-based: page index 0 of 3 pages reads " 1 / 3 ".
            b.AddContent(12, $" {DataGrid.CurrentPage + 1} / {DataGrid.PageCount} ");
            b.OpenElement(13, "button");
            b.AddAttribute(14, "onclick", EventCallback.Factory.Create(this, () => Go(DataGrid.CurrentPage + 1)));
            b.AddContent(15, "›");
            b.CloseElement();
            b.CloseElement();
        }
    }
}
