/*
 * Yields an empty sequence for any input and never reads the given values.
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
