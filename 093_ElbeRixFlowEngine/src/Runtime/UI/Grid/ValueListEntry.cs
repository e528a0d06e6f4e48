/*
 * Immutable value list entry holding an assembly-internal value, its display text and the key used
 * for lookup and saving.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class ValueListEntry
    {
        internal ValueListEntry(Trinket value, string displayText, string key)
        {
            Value = value;
            DisplayText = displayText;
            Key = key;
        }

        internal Trinket Value { get; private set; }

        public string DisplayText { get; private set; }

        public string Key { get; private set; }
    }
}
