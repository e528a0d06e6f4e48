/*
 * Maps text grid cells to web text cells by copying the text value and the color. The color is
 * upper-cased and gets a CELL- prefix unless the column uses its light color. ShouldMapTo always
 * declines the reverse direction.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells
{
    public class WebGridTextCellMapper : IMapper<GridCell, WebGridCell>
    {
        public bool ShouldMapFrom(GridCell from)
        {
            return GridCellExtensions.IsText(from);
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

            return new WebGridTextCell
                {
                    Value = GridCellExtensions.AsText(from).Value,
                    Color = color.ToUpper()
                };
        }

        /// <summary>
        /// Throws NotImplementedException, matching ShouldMapTo's refusal of this direction.
        /// </summary>
        public void MapTo(WebGridCell from, GridCell to)
        {
            throw new NotImplementedException();
        }
    }
}
