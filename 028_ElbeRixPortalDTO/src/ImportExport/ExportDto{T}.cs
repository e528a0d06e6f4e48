using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Used for holding exported data and contents
    /// </summary>
    /// <typeparam name="T">Type of epxort. Portal, Portlet, Tab</typeparam>
    public class ExportDto<T>
    {
        /// <summary>
        /// Portal, Portlet, Tab, Universe or Applet export. Main export data
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// Content of this element (Portlet, any part of Portal, universe configurations, etc.)
        /// </summary>
        public IList<ContentExportDto> Contents { get; set; }

        /// <summary>
        /// Initializes a new instance of the ExportDto class
        /// </summary>
        public ExportDto()
        {
            // Contents starts as an empty list, but deserialized data can still set it to null,
            // which is why the workflow scan checks it before use.
            Contents = new List<ContentExportDto>();
        }
    }
}
