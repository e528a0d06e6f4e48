/*
 * Names an engine grid column's type for the web client.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridColumnTypeMapper
    {
        public string Map(GridColumn column)
        {
            if (column is TextColumn)
            {
                return "text";
            }

            if (column is CheckboxColumn)
            {
                return "checkbox";
            }

            if (column is NumericColumn)
            {
                return "numeric";
            }

            if (column is ValueListColumn)
            {
                return "valueList";
            }

            // Any other subclass falls through to "computed", and so does a null column, because
            // `is` is false for null.
            return "computed";
        }
    }
}
