/*
 * Data holder for a draggable flag and an optional numeric target.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    public class TableDraggable
    {
        public bool Draggable { get; set; }
        public int? Target { get; set; }
    }
}
