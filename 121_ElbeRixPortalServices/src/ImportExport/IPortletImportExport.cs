namespace ElbeRix.Portal.Services.ImportExport
{
    /// <summary>
    /// Interface for exporting and importing portlets.
    /// </summary>
    public interface IPortletImportExport
    {
        /// <summary>
        /// Cleans all portlets that are exported and imported by concrete portlet importer.
        /// </summary>
        void CleanAll();

        /// <summary>
        /// Imports specific portlet.
        /// </summary>
        /// <param name="portletId">Portlet identifier.</param>
        /// <param name="pluginData">External plugin data.</param>
        void Import(int portletId, string pluginData);

        /// <summary>
        /// Creates external plugin data that should be exported for portlet.
        /// </summary>
        /// <param name="portletId">Portlet identifier.</param>
        /// <returns>External plugin data.</returns>
        string Export(int portletId);

        /// <summary>
        /// States if any concrete implementation expects import.
        /// </summary>
        /// <param name="portletType">Portlet type encoded as GUID</param>
        /// <returns>True if any concrete implementation should import, false otherwise.</returns>
        bool ShouldImport(string portletType);

        /// <summary>
        /// States if any concrete implementation expects export.
        /// </summary>
        /// <param name="portletType">Portlet type encoded as GUID</param>
        /// <returns>True if any concrete implementation should export, false otherwise.</returns>
        bool ShouldExport(string portletType);
    }
}
