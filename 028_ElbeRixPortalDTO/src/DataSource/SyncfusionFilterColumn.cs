/*
 * Holds a filter column's name and its column type as text.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public class SyncfusionFilterColumn
    {
        public string Name { get; set; }
        public string ColumnType { get; set; }
    }
}
