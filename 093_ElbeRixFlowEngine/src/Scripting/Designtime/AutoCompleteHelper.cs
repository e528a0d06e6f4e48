/*
 * Internal static helper; CreateItems is an iterator, so its body runs only when the result is
 * enumerated.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    internal static class AutoCompleteHelper
    {
        public static IEnumerable<AutoCompleteItem> CreateItems(IEnumerable<IValue> values)
        {
            yield break;
        }
    }
}
