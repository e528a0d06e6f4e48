/*
 * String constants that tell a plain node apart from a parent node.
 */
namespace Elberix.Flow.Client.Portal2.Dto.GenericTree;

public class DisplayType
{

    public const string Node = "Node";
    public const string ParentNode = "ParentNode";

}
