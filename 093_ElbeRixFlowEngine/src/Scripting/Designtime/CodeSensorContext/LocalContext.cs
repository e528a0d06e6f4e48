/*
 * Context with no members of its own; only its type sets it apart from its base.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    internal class LocalContext : CodeSensorContextBase
    {
    }
}
