using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models.Translations
{
    /// <summary>
    /// This class hold all the parameters for transaltion object
    /// </summary>
    public class TranslationViewModel
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        [XmlAttribute("Code")]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        [XmlAttribute("Language")]
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        /// <value>The Text.</value>
        [XmlAttribute("OriginalValue")]
        public string OriginalValue { get; set; }
        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        /// <value>The Text.</value>
        [XmlAttribute("Value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        [XmlAttribute("Context")]
        public string Context { get; set; }
    }
}
