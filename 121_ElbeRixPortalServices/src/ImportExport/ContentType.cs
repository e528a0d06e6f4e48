namespace ElbeRix.Portal.Services.ImportExport
{
    /// <summary>
    /// Portal import/export module content types.
    /// </summary>
    public static class ContentType
    {
        /// <summary>
        /// Document management content
        /// </summary>
        public const string DocumentManagement = "DocumentManagement";

        /// <summary>
        /// Lov content
        /// </summary>
        public const string Lov = "Lov";

        /// <summary>
        /// Connector content
        /// </summary>
        public const string Connector = "Connector";

        /// <summary>
        /// Plugin content
        /// </summary>
        public const string Plugin = "Plugin";

        /// <summary>
        /// Translation content
        /// </summary>
        public const string Translations = "Translations";

        /// <summary>
        /// GlobalVariable content
        /// </summary>
        public const string GlobalVariable = "GlobalVariable";
    }
}
