using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Represents a portlet property that will be exported
    /// </summary>
    public class PortletPropertyExportDto
    {
        /// <summary>
        /// Key / name of the property
        /// </summary>
        public string PropertyKey { get; set; }

        /// <summary>
        /// Property value
        /// </summary>
        public string PropertyValue { get; set; }
    }
}
