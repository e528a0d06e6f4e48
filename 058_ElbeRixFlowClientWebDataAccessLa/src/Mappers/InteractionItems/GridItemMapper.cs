/*
 * Maps an engine grid item to a web grid control and writes the client's row selection back.
 * Column and row conversion are handed to the two injected sub-mappers, while selection travels
 * separately as a list of row identifier strings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;


using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class GridItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "grid";

        private readonly IMapper<GridColumn, WebGridColumn> webGridColumnMapper;
        private readonly IMapper<GridRow, WebGridRow> webGridRowMapper;

        public GridItemMapper(IMapper<GridColumn, WebGridColumn> webGridColumnMapper, IMapper<GridRow, WebGridRow> webGridRowMapper)
        {
            // Both sub-mappers are required; a null one fails at construction rather than on first
            // use.
            this.webGridColumnMapper = webGridColumnMapper ?? throw new ArgumentNullException(nameof(webGridColumnMapper));
            this.webGridRowMapper = webGridRowMapper ?? throw new ArgumentNullException(nameof(webGridRowMapper));
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var engineGridItem = (GridItem)from;

            var selectedRowList = new List<string>();
            // Selected rows come from AllRows, so a hidden selected row still appears in
            // SelectedRowGuids even though only visible rows are mapped below.
            selectedRowList.AddRange(engineGridItem.Rows.AllRows.Where(row => row.IsSelected).Select(r => r.Identifier.ToString()));

            var outputItem = new GridControl
            {
                Type = type,
                Identity = engineGridItem.Template.Identity,
                Prompt = engineGridItem.Prompt,
                AllowAdd = engineGridItem.AllowAdd,
                AllowDelete = engineGridItem.AllowDelete,
                SelectedRowGuids = selectedRowList,
                IsSelectable = engineGridItem.IsSelectable,
                MultiSelect = engineGridItem.MultiSelect,
                Columns = new List<WebGridColumn>(engineGridItem.Columns.Count),
                Rows = new List<WebGridRow>(engineGridItem.Rows.VisibleCount)
            };
            
            outputItem.Columns.AddRange(engineGridItem.Columns.Select(webGridColumnMapper.MapFrom));
            outputItem.Rows.AddRange(engineGridItem.Rows.VisibleRows.Select(webGridRowMapper.MapFrom));

            return outputItem;
        }
        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            
            var grid = (GridItem)to;
            var webGrid = (GridControl)from;

            // Clearing first makes the result match the client's list exactly: any row missing
            // from the list ends up unselected, including hidden rows whose ids were not sent
            // back.
            grid.Rows.ClearAllSelection();
            // Guid.Parse throws FormatException for any identifier that is not a valid GUID
            // string.
            webGrid.SelectedRowGuids.ForEach(id => grid.Rows.SetSelection(Guid.Parse(id), true) );

        }

        public bool ShouldMapFrom(InteractionItem from)
        {
            // This is an exact type comparison, unlike the is checks in the other mappers, so an
            // instance of a class derived from GridItem is not matched.
            return from.GetType() == typeof(GridItem);
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is GridControl;
        }
    }
}
