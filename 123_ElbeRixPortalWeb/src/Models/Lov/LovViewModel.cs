using ElbeRix.Portal.Web.Serialization;
using System.Xml.Serialization;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Models.Lov
{
    /// <summary>
    /// Route /lov takes POST and PUT on the same body.
    /// </summary>
    [Route("/lov", "POST PUT")]
    [XmlSerializerFormat]
    public class LovViewModel
    {
        /// <summary>
        /// The id of the LOV.
        /// </summary>
        [XmlAttribute("Id")]
        public int Id { get; set; }

        /// <summary>
        /// The code of the LOV.
        /// </summary>
        [XmlAttribute("Code")]
        public string Code { get; set; }

        /// <summary>
        /// The text field of the LOV.
        /// </summary>
        [XmlAttribute("LovText")]
        public string LovText { get; set; }

        /// <summary>
        /// The value of the LOV.
        /// </summary>
        [XmlAttribute("LovValue")]
        public string LovValue { get; set; }

        /// <summary>
        /// The data source used by the LOV, typically a query or a workflow.
        /// </summary>
        [XmlAttribute("DataSourceType")]
        public string DataSourceType { get; set; }

        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>The query.</value>
        public QueryViewModel Query { get; set; }

        /// <summary>
        /// Gets or sets the workflow.
        /// </summary>
        /// <value>The workflow.</value>
        public WorkflowViewModel Workflow { get; set; }
    }
}
