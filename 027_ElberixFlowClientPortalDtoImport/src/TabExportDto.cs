using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// A tab of a portal; it holds sections.
    /// </summary>
    public class TabExportDto
    {
        /// <summary>
        /// Property for Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Property for InternalName.
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Property for Code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Property for Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Property for OrderId.
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Property for Sections.
        /// </summary>
        public IEnumerable<ExportDto<SectionExportDto>> Children { get; set; }

        /// <summary>
        /// Property for FlowRoles.
        /// </summary>
        public IList<string> FlowRoles { get; set; }
    }
}
