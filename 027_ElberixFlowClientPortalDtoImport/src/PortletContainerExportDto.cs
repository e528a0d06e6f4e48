using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// A container of portlets within a section.
    /// </summary>
    public class PortletContainerExportDto
    {
        /// <summary>
        /// Property for OrderId.
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Property for Code.
        /// This is used to refer to this portletcontainer for example in an url.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Property for Title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Property for InternalName.
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// Property for the Width of the portlets container.
        /// </summary>
        public short Width { get; set; }

        /// <summary>
        /// Property for the Height of the portlets container.
        /// </summary>
        public short Height { get; set; }

        /// <summary>
        /// Property for the GridColumnWidth.
        /// </summary>
        public int GridColumnWidth { get; set; }

        /// <summary>
        /// Property for the IsHeaderDisabled.
        /// </summary>
        public bool IsHeaderDisabled { get; set; }

        /// <summary>
        /// Property for the HeaderColor.
        /// </summary>
        public string HeaderColor { get; set; }

        /// <summary>
        /// Property for the Layout.
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// Property for containing Portlets
        /// </summary>
        public IEnumerable<ExportDto<PortletExportDto>> Children { get; set; }
    }
}
