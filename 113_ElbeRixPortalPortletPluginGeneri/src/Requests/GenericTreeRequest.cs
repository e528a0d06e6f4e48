/*
 * POST body for the tree endpoint. Node, ParentNode, Title and HasChildren name data source
 * columns. Id and StartNodeValue are values to filter on.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree.Requests
{
    using NServiceKit.ServiceHost;
    using Portal.DTO.DataSource;

    [Route("/plugins/genericTree", "POST")]
    public class GenericTreeRequest : PaginableDataSourceExecutionDto
    {
        public string Id { get; set; }

        public string StartNodeValue { get; set; }

        public string ParentNode { get; set; }

        public string Node { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Names the column holding the child flag. When this is empty, every node is treated as
        /// having children.
        /// </summary>
        public string HasChildren { get; set; }

        public string DisplayType { get; set; }
    }
}
