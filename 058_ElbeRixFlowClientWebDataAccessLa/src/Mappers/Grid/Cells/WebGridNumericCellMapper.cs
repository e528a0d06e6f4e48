/*
 * Maps numeric grid cells to web numeric cells in one direction only. It uses the same CELL- color
 * prefix rule as the other cell mappers and exposes both the formatted and the raw number.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells
{
    public class WebGridNumericCellMapper : IMapper<GridCell, WebGridCell>
    {
        public bool ShouldMapFrom(GridCell from)
        {
            return GridCellExtensions.IsNumeric(from);
        }

        public bool ShouldMapTo(WebGridCell to)
        {
            return false;
        }

        public WebGridCell MapFrom(GridCell from)
        {
            var color = from.ColumnColorStyle.Color;
            if (!from.ColumnColorStyle.UseLightColor)
            {
                color = "CELL-" + color;
            }
            // Value is the formatted display value. NoneFormatValue holds the raw number's
            // ToString only when a display format exists and a value is present, and is an empty
            // string otherwise.
            return new WebGridNumericCell
                {
                    Value = GridCellExtensions.AsNumeric(from).DisplayValue,
                    Color = color.ToUpper(),
                    HasFormatString = GridCellExtensions.AsNumeric(from).HasDisplayFormat,
                    NoneFormatValue = GridCellExtensions.AsNumeric(from).Value.HasValue && GridCellExtensions.AsNumeric(from).HasDisplayFormat ? GridCellExtensions.AsNumeric(from).Value.Value.ToString() : string.Empty
                };
        }

        public void MapTo(WebGridCell from, GridCell to)
        {
            throw new NotImplementedException();
        }
    }
}
