/*
 * Turns an engine grid cell that reports itself as a check cell into a web check box cell,
 * carrying over its value and a color name in upper case. It maps in one direction only:
 * ShouldMapTo returns false, so a caller that checks it first will not pick this mapper to map a
 * web cell back.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells
{
    public class WebGridCheckBoxCellMapper : IMapper<GridCell, WebGridCell>
    {
        public bool ShouldMapFrom(GridCell from)
        {
            return from.IsCheck();
        }

        public bool ShouldMapTo(WebGridCell to)
        {
            return false;
        }

        public WebGridCell MapFrom(GridCell from)
        {
            var color = from.ColumnColorStyle.Color;
            // A dark color gets the "CELL-" prefix and a light one keeps its bare name, so "red"
            // becomes "CELL-RED" when UseLightColor is false and "RED" when it is true.
            if (!from.ColumnColorStyle.UseLightColor)
            {
                color = "CELL-" + color;
            }

            return new WebGridCheckBoxCell
                {
                    Value =  from.AsCheck().Value,
                    Color = color.ToUpper()
                };
        }

        public void MapTo(WebGridCell from, GridCell to)
        {
            throw new NotImplementedException();
        }
    }
}
