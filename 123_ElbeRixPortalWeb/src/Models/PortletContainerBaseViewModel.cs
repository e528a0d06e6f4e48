using System;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models
{
    /// <summary>
    /// Base portlet container model
    /// </summary>
    public class PortletContainerBaseViewModel
    {
        /// <summary>
        /// The id
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// code
        /// </summary>
        [XmlAttribute("Code")]
        public Guid Code { get; set; }

        /// <summary>
        /// Section id
        /// </summary>
        [XmlAttribute("SectionId")]
        public int SectionId { get; set; }

        /// <summary>
        /// Order id
        /// </summary>
        [XmlAttribute("OrderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Title of the Tab
        /// </summary>
        [XmlAttribute("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Internal name of Tab
        /// </summary>
        [XmlAttribute("InternalName")]
        public string InternalName { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        [XmlAttribute("Width")]
        public short Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        [XmlAttribute("Height")]
        public short Height { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the header is disabled.
        /// </summary>
        /// <value><c>true</c> if the header is disabled; otherwise, <c>false</c>.</value>
        [XmlAttribute("IsHeaderDisabled")]
        public bool IsHeaderDisabled { get; set; }

        /// <summary>
        /// Gets or sets the color of the header.
        /// </summary>
        /// <value>The color of the header.</value>
        [XmlAttribute("HeaderColor")]
        public string HeaderColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the header text.
        /// </summary>
        /// <value>The color of the header text.</value>
        [XmlAttribute("HeaderTextColor")]
        public string HeaderTextColor { get; set; }

        /// <summary>
        /// Gets or sets the layout.
        /// </summary>
        /// <value>The layout.</value>
        [XmlAttribute("Layout")]
        public string Layout { get; set; }

        /// <summary>
        /// Gets or sets the width of the grid column.
        /// </summary>
        /// <value>The width of the grid column.</value>
        [XmlAttribute("GridColumnWidth")]
        public int GridColumnWidth { get; set; }
    }
}
