/*
 * Turns an engine column's visibility and size into a pixel width.
 */
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridColumnSizeMapper
    {
        public int Map(GridColumn column)
        {
            // Visibility is checked before size, so a hidden Large column returns 0, not 400. Any
            // size other than Large or Medium returns 50.
            if (!column.IsVisible)
            {
                return 0;
            }

            if (column.Size == GridColumnSize.Large)
            {
                return 400;
            }

            if (column.Size == GridColumnSize.Medium)
            {
                return 200;
            }

            return 50;
        }
    }
}
