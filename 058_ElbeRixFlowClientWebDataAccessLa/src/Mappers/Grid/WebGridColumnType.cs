/*
 * Holds the five case-sensitive string identifiers for grid column kinds: text, checkbox, numeric,
 * valueList and computed.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid
{
    public static class WebGridColumnType
    {
        public const string Text = "text";

        public const string CheckBox = "checkbox";

        public const string Numeric = "numeric";

        public const string ValueList = "valueList";

        public const string Computed = "computed";
    }
}
