/*
 * Server object version states, declared in the order created, acquired, committed, published.
 */
namespace Elberix.Flow.Communication.DC.WorkflowAdministration
{
    public enum ServerObjectVersionState
    {
        Created,
        Acquired,
        Committed,
        Published
    }
}
