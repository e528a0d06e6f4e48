/*
 * Packed list row that adds scan field values as a packed string-to-string dictionary.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSelectableListRow : PackingContainer<PackedListRow>
    {
        public PackedObject<Dictionary<string, string>> ScanFieldValues
        {
            get;
            set;
        }
    }
}
