/*
 * A one-way mapper from engine grid cells to web cells for computed cells. ShouldMapFrom selects
 * them, and MapFrom copies the computed value and an upper-cased color. The reverse direction is
 * refused because ShouldMapTo returns false.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells
{
    public class WebGridComputedCellMapper : IMapper<GridCell, WebGridCell>
    {
        public bool ShouldMapFrom(GridCell from)
        {
            return GridCellExtensions.IsComputed(from);
        }

        public bool ShouldMapTo(WebGridCell to)
        {
            return false;
        }

        public WebGridCell MapFrom(GridCell from)
        {
            var color = from.ColumnColorStyle.Color;
            // Columns that don't use the light color get a "CELL-" prefix: "green" becomes
            // "CELL-GREEN", while a light column gives "GREEN".
            if (!from.ColumnColorStyle.UseLightColor)
            {
                color = "CELL-" + color;
            }

            return new WebGridComputedCell
                {
                    Value = GridCellExtensions.AsComputed(from).ValueOrNull,
                    Color = color.ToUpper()
                };
        }

        public void MapTo(WebGridCell from, GridCell to)
        {
            throw new NotImplementedException();
        }
    }
}
