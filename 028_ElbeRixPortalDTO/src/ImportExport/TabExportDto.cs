/*
 * Describes a tab for export with its title, names, code, description, order, exported section
 * children and flow role names, plus the element kinds export deals with.
 */
using System.Collections.Generic;


namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Singular names share values with the plural ones, so parsing "Tab" yields the same value as
    /// Tabs.
    /// </summary>
    public enum ExportElement
    {
        Portal,
        Tabs,
        PortletContainers,
        Portlets,
        Sections,
        // the names the import and export services give the elements above
        Tab = Tabs,
        PortletContainer = PortletContainers,
        Portlet = Portlets,
        Section = Sections
    }

    public class TabExportDto
    {
        public string Title { get; set; }
        public string InternalName { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int OrderId { get; set; }
        /// <summary>
        /// Left null until set; each child wraps a section in an ExportDto.
        /// </summary>
        public IEnumerable<ExportDto<SectionExportDto>> Children { get; set; }
        public IList<string> FlowRoles { get; set; }
    }
}
