/*
 * Declares building tree nodes from a data source result using named id, title, has-children and
 * parent fields, and a pass that excludes child nodes already present in their parent.
 */
namespace Elberix.Flow.Client.Portal2.Services;

using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.GenericTree;
using System.Collections.Generic;

public interface IGenericTreeService
{
  IEnumerable<NodeDto> GetNodes(string nodeId, string title, string hasChildren, string parentNodeField, DataSourceExecutionResultDto dataSourceExecutionResultDto);

  IEnumerable<NodeDto> ExcludeChildrenNodesWhenPresentInParent(IEnumerable<NodeDto> nodes);
}
