/*
 * Marker context with no added members; only its type distinguishes it from the other contexts.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    internal class StatementListContext : CodeSensorContextBase
    {
    }
}
