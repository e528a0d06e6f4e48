/*
 * Reads the "editable for new" flag from an engine grid column by testing, in turn, the text,
 * checkbox, numeric and value-list column types.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public class WebGridColumnEditableForNewMapper
    {
        public bool Map(GridColumn column)
        {
            var textColumn = column as TextColumn;
            if(textColumn != null)
            {
                return textColumn.IsEditableForNew;
            }

            var checkboxColumn = column as CheckboxColumn;
            if(checkboxColumn != null)
            {
                return checkboxColumn.IsEditableForNew;
            }

            var numericColumn = column as NumericColumn;
            if (numericColumn != null)
            {
                return numericColumn.IsEditableForNew;
            }

            var valueListColumn = column as ValueListColumn;
            // Any other column type, and a null column, returns false, because the `as` cast then
            // yields null.
            return valueListColumn != null && valueListColumn.IsEditableForNew;
        }
    }
}
