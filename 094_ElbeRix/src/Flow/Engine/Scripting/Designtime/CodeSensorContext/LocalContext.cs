/*
 * Adds nothing to the base, so only its class sets it apart.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime.CodeSensorContext
{
    class LocalContext : CodeSensorContextBase
    {
    }
}
