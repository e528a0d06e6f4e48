using ElbeRix.Portal.Web.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models.Translations
{
    /// <summary>
    /// This class hold all the parameters for getting all translations in defined language 
    /// </summary>
    [XmlSerializerFormat]
    public class TranslationsViewModel
    {
        /// <summary>
        /// Starts Translations empty, so a result with no rows serializes an empty list.
        /// </summary>
        public TranslationsViewModel()
        {
            // Total is set separately and need not equal the count of this list.
            this.Translations = new List<TranslationViewModel>();
        }

        /// <summary>
        /// Gets or sets the total count.
        /// </summary>
        /// <value>The total count.</value>
        [XmlAttribute("Total")]
        public int Total { get; set; }

        /// <summary>
        /// Gets or sets the translations.
        /// </summary>
        /// <value>The translations.</value>
        [XmlArray("Translations")]
        [XmlArrayItem("Translation")]
       public List<TranslationViewModel> Translations { get; set; }
    }
}
