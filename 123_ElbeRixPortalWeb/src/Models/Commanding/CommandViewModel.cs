using System.Xml.Serialization;

namespace ElbeRix.Portal.Web.Models.Commanding
{
    /// <summary>
    /// Id and CommandId are separate ints, and both default to 0 when absent.
    /// </summary>
    public class CommandViewModel
    {
        /// <summary>
        /// The id of the UI command holder used on FE
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Type of the command
        /// </summary>
        [XmlAttribute("CommandType")]
        public string CommandType { get; set; }

        /// <summary>
        /// Id of the command
        /// </summary>
        [XmlAttribute("CommandId")]
        public int CommandId { get; set; }

        /// <summary>
        /// Code of the command
        /// </summary>
        [XmlAttribute("Code")]
        public string Code { get; set; }
    }
}
