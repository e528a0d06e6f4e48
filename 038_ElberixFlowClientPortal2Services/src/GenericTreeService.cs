using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.GenericTree;
using Elberix.Flow.Client.Portal2.DAL.Enums;

namespace Elberix.Flow.Client.Portal2.Services;

public class GenericTreeService : IGenericTreeService
{
    /// <summary>
    /// Lazily maps each result row to a node, so rows are read only while the caller enumerates.
    /// </summary>
    public IEnumerable<NodeDto> GetNodes(string nodeId, 
                                         string title, 
                                         string hasChildren, 
                                         string parentNodeField, 
                                         DataSourceExecutionResultDto dataSourceExecutionResultDto)
    {
        foreach (var row in dataSourceExecutionResultDto.Rows)
        {
            var titleForNativeType = GetTitleByNativeType(dataSourceExecutionResultDto, row, title);
            
            var node = new NodeDto
            {
                Id = row[nodeId]?.ToString(),
                Title = titleForNativeType,
                ParentId = row[parentNodeField]?.ToString()
            };
            
            // HasChildren is set only when the column is named and present; otherwise the node
            // keeps its default.
            if (!string.IsNullOrEmpty(hasChildren) && row.ContainsKey(hasChildren))
            {
                // Text that is not "true" or "false" parses as false.
                bool.TryParse(row[hasChildren]?.ToString(), out var hasChildrenBoolValue);

                node.HasChildren = hasChildrenBoolValue;
            }

            yield return node;
        }
    }
    
    /// <summary>
    /// Keeps only top-level nodes: a node is dropped when its parent is in the same set. Example:
    /// nodes A, and B with parent A, return just A.
    /// </summary>
    public IEnumerable<NodeDto> ExcludeChildrenNodesWhenPresentInParent(IEnumerable<NodeDto> treeNodes)
    {
        var treeNodesWithoutChildren = new List<NodeDto>();
        
        if (treeNodes != null && treeNodes.Any())
        {
            foreach (var node in treeNodes)
            {
                // Scans the whole set once per node, so the cost grows with the square of the node
                // count.
                if (!treeNodes.Any(parent => parent.Id == node.ParentId))
                {
                    treeNodesWithoutChildren.Add(node);
                }
            }
        }

        return treeNodesWithoutChildren;
    }

    /// <summary>
    /// This method will return result as string if native type of node title column is datetime with proper datetime format
    ///     otherwise will return title node value as it is.
    ///
    /// This is required because we are explicitely changing datetime format into string datetime format to be able for col-sorting UniversalZulu
    ///     but in Generic Tree client code is expecting datetime as date format (we are reading node data), so we revert back datetime 
    ///     format into datetime object for node title column where type is datetime.
    /// </summary>
    /// <param name="dataSourceExecutionResultDto"></param>
    /// <param name="row"></param>
    /// <param name="title"></param>
    /// <returns></returns>
    private string GetTitleByNativeType(DataSourceExecutionResultDto dataSourceExecutionResultDto, 
                                        RowDto row, 
                                        string title)
    {
        var titleForNativeType = row[title]?.ToString();
        var titleHeaderColumnDto = dataSourceExecutionResultDto.Headers.FirstOrDefault(header => header.ColumnCode == title);
        var titleDataType = titleHeaderColumnDto?.NativeType?.ToLower();
        
        // Converts when the header's native type mentions "date" or the cell itself holds a
        // DateTime.
        if (titleForNativeType != null && ((titleDataType != null && titleDataType.Contains("date")) || row[title] is DateTime))
        {
            // DateTime.TryParse uses the current culture; text that is not a readable date is
            // kept as it is.
            if (DateTime.TryParse(titleForNativeType, out var titleDateTime))
            {
                titleForNativeType = titleDateTime.ToString(DateTypeFormats.UNIVERSAL_ZULU);
            }
        }

        return titleForNativeType;
    }
}
