/*
 * Settings for one result column: Id, display order, name and display name, visibility,
 * editability, width, data type, precision, LovId and wrapping. Both Guids start as Guid.Empty,
 * and Order is unsigned, so it cannot be negative.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource
{
    public class ColumnConfiguration
    {
        public Guid Id { get; set; }
        public uint Order { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Visible { get; set; }
        public bool Editable { get; set; }
        public int Width { get; set; }
        public string DataType { get; set; }
        public int Precision { get; set; }
        public Guid LovId { get; set; }
        public bool WrapContent { get; set; }
    }
}
