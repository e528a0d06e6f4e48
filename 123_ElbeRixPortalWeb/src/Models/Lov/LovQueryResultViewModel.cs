using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models.Lov
{
    /// <summary>
    /// Model contatining response for query executions used in LOVs.
    /// </summary>
    public class LovQueryResultViewModel
    {
        /// <summary>
        /// The field displayed to user in user interface
        /// </summary>
        [XmlAttribute("Text")]
        public string Text { get; set; }

        /// <summary>
        /// The associated value with text.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
