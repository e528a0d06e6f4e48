using System.Xml.Serialization;
using ElbeRix.Portal.Web.Serialization;

namespace ElbeRix.Portal.Web.Models.Translations
{
    /// <summary>
    /// This class hold all relevant parameters for exporting translations into file.
    /// </summary>
    [XmlSerializerFormat]
    public class TranslationsExportViewModel
    {
        /// <summary>
        /// Gets the Value for export operation
        /// </summary>
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
