/*
 * Names the input data types as static strings; FilterPluginPackage compares a filter's InputType
 * to Lov by string equality.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class DataType
    {
        public static string Text = "Text";
        public static string Numeric = "Numeric";
        public static string Decimal = "Decimal";
        public static string Date = "Date";
        public static string DateTime = "DateTime";
        public static string Lov = "Lov";
        public static string Checkbox = "Checkbox";
    }
}
