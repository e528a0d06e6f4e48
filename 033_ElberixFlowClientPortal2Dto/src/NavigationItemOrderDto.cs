/*
 * One reorder entry: the item id, an optional parent id, a target index and drop indicator text.
 */
namespace Elberix.Flow.Client.Portal2.Dto;

public class NavigationItemOrderDto
{
    public int Id { get; set; }
    public int? ParentId { get; set; }
    public int Index { get; set; }
    public string DropIndicator { get; set; }
}
