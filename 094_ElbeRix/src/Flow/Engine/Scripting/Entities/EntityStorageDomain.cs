/*
 * Declares an internal class that has no members or behaviour.
 */
namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    internal class EntityStorageDomain
    {
    }
}
