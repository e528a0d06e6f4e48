/*
 * Internal contract exposing a VariableUsage as the source column, which may be null.
 */
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    internal interface ICanHaveASourceColumn
    {
        VariableUsage SourceColumnOrNull { get; }
    }
}
