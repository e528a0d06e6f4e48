/*
 * Internal contract for grid types that expose a source column as a variable usage, which may be
 * null.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    internal interface ICanHaveASourceColumn
    {
        VariableUsage SourceColumnOrNull { get; }
    }
}
