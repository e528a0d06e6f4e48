/*
 * Lazily turns each result row into a tree node, reading its id, title and child flag from the
 * columns the request names.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree.Services
{
    using System.Collections.Generic;
    using Model;
    using Portal.DTO.DataSource;
    using Requests;

    public class GenericTreeService : IGenericTreeService
    {
        public IEnumerable<NodeViewModel> GetNodes(GenericTreeRequest genericTreeRequest, DataSourceExecutionResultDto dataSourceExecutionResultDto)
        {
            foreach (var row in dataSourceExecutionResultDto.Rows)
            {
                var node = new NodeViewModel
                {
                    Id = row[genericTreeRequest.Node].ToString(),
                    Title = row[genericTreeRequest.Title].ToString()
                };

                // Stays true when the request names no flag column. If the column's text does not
                // parse as a bool, TryParse sets it to false.
                var hasChildren = true;

                if (!string.IsNullOrEmpty(genericTreeRequest.HasChildren))
                    bool.TryParse(row[genericTreeRequest.HasChildren].ToString(), out hasChildren);

                node.HasChildren = hasChildren;

                yield return node;
            }
        }
    }
}
