/*
 * Adds nothing to the base, so only its class type marks it.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    class StatementListContext : CodeSensorContextBase
    {
    }
}
