using System;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// A workflow a portlet or list of values refers to.
    /// </summary>
    public class WorkflowExportDto
    {
        /// <summary>
        /// Property for Id.
        /// Internal use.
        /// </summary>
        public Guid WorkflowId { get; set; }

        /// <summary>
        /// Property for Output.
        /// </summary>
        public string OutputVariable { get; set; }

        /// <summary>
        /// Property for Name.
        /// </summary>
        public string Name { get; set; }
    }
}
