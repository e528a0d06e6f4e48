/*
 * Internal holder that pairs a row's scan field values, a read-only string-to-string map, with the
 * ListRowContainer that holds the row's shared fields.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;

    internal class SelectableListRowContainer
    {
        public SelectableListRowContainer(
            IReadOnlyDictionary<string, string> scanFieldValues,
            ListRowContainer parent)
        {
            this.Parent = parent;
            this.ScanFieldValues = scanFieldValues;
        }

        public ListRowContainer Parent { get; private set; }

        public IReadOnlyDictionary<string, string> ScanFieldValues { get; private set; }
    }
}
