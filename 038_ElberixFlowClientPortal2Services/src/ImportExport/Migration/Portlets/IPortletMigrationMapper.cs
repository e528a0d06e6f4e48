using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets
{
    /// <summary>
    /// This interface is to be implemented on a per portlet type basis, a portlet y.e. a grid might
    /// retain certain properties/settings from the old portal, hence an implementation of this interface would
    /// have the responsibility of providing the retained details from the old portal.  
    /// </summary>
    public interface IPortletMigrationMapper
    {
        /// <summary>
        /// Set this before calling Map, which reads the portlet from here.
        /// </summary>
        ExportDto<Portal.Dto.ImportExport.PortletExportDto> PortletToMap { get; set; }
        Portal2.Dto.ImportExport.PortletExportDto Map();
    }
}
