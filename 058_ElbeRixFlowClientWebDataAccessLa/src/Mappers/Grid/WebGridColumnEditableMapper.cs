/*
 * Reads the "editable" flag from an engine grid column according to its column type, and returns
 * false for a column of any other type.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridColumnEditableMapper
    {
        public bool Map(GridColumn column)
        {
            if (column is TextColumn)
            {
                return ((TextColumn)column).IsEditable;
            }

            if (column is CheckboxColumn)
            {
                return ((CheckboxColumn)column).IsEditable;
            }

            if (column is NumericColumn)
            {
                return ((NumericColumn)column).IsEditable;
            }

            return column is ValueListColumn && ((ValueListColumn)column).IsEditableForNew == false;
        }
    }
}
