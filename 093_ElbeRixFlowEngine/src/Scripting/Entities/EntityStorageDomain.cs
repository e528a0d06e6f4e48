/*
 * Declares an internal class that has no members.
 */
namespace ElbeRix.Flow.Engine.Scripting.Entities
{
    class EntityStorageDomain
    {
    }
}
