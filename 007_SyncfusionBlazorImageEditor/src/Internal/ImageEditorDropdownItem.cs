using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.Blazor.ImageEditor.Internal
{
    /// <summary>
    /// Represents the ImageEditor DropdownItem.
    /// </summary>
    public class ImageEditorDropdownItem
    {
        /// <summary>
        /// Specifies the ID for the DropdownButton.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ID { get; set; }

        /// <summary>
        /// Specifies the Text for the DropdownButton.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Text { get; set; }

        /// <summary>
        /// Specifies the IconClass for the DropdownButton.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string IconCss { get; set; }

        /// <summary>
        /// Specifies the Htmlattribute for the DropDownButton.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<string, object> HtmlAttributes { get; set; }
    }
}
