using NServiceKit.ServiceHost;
using System.Xml.Serialization;
using ElbeRix.Portal.Web.Serialization;

namespace ElbeRix.Portal.Web.Models.Translations
{
    /// <summary>
    /// This class hold all the parameters for editing translation text
    /// </summary>
    [Route("/translationValue", "PUT")]
    [XmlSerializerFormat]
    public class TranslationValueViewModel
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        [XmlAttribute("Language")]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        /// <value>The Value.</value>
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
