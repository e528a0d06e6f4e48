/*
 * Server object kinds: user, machine or fragment; User is the zero value.
 */
namespace Elberix.Flow.Communication.DC.WorkflowAdministration
{
    public enum ServerObjectType
    {
        User,
        Machine,
        Fragment
    }
}
