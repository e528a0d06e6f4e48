/*
 * Filter operator enums. The numbers are explicit and shared across the enums, so eq is 1 and neq
 * is 2 wherever they appear.
 */
#nullable enable
namespace Elberix.Flow.Client.Portal2.Plugins.Filter
{
    public enum DateOrNumberOperators
    {
        eq = 1,
        neq = 2,
        gt = 3,
        lt = 4,
        /// <summary>
        /// The values jump to 10 and 11; the explicit numbers are kept rather than made contiguous.
        /// </summary>
        lte = 10,
        gte = 11
    }

    public enum StringOperators
    {
        eq = 1,
        neq = 2,
        contains = 5,
        startswith = 8,
        endswith = 9
    }

    public enum LovOrCheckoxOperators
    {
        eq = 1
    }
}
