/*
 * Tree node with an id, a title, a parent id and a flag for whether it has children.
 */
namespace Elberix.Flow.Client.Portal2.Dto.GenericTree;

public class NodeDto
{
    public string Id { get; set; }
    public string Title { get; set; }
    public bool HasChildren { get; set; }
    public string ParentId { get; set; }
}
