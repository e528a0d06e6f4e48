using System.Collections.Generic;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.Services.ImportExport
{
    /// <summary>
    /// Interface for portal module import/export content.
    /// </summary>
    public interface IImportExportContent
    {
        /// <summary>
        /// Gets type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Imports content in database.
        /// </summary>
        /// <param name="moduleName">Name of the module that is being imported</param>
        /// <param name="moduleData">Data representing content for imported module</param>
        /// <param name="connectors">List of connectors</param>
        void Import(string moduleName, string moduleData, IEnumerable<ConnectorImportDto> connectors);

        /// <summary>
        /// Extracts content from database to module content export dto.
        /// </summary>
        /// <returns>Content for specific module.</returns>
        ContentExportDto Export();
    }
}
