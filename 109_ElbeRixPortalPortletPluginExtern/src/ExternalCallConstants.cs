/*
 * Compile-time string constants for this plugin's code, description, database schema and query
 * names.
 */
namespace ElbeRix.Portal.PortletPlugin.ExternalCall
{
    public static class ExternalCallConstants
    {
        public const string Code = "ExternalCall";
        public const string Description = "External Call";
        public const string DbSchema = "excall";
        /// <summary>
        /// Being const, these values are copied into calling assemblies at compile time, so
        /// changing one needs those callers rebuilt.
        /// </summary>
        public const string QueryReference = "reference";
        public const string QueryUser = "user";
        public const string QueryFlow = "flow";
    }
}
