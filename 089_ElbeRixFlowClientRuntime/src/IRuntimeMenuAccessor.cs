/*
 * Exposes the workflow menu collection and a way to reload it.
 */
using ElbeRix.Flow.Client.Runtime.Menu;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IRuntimeMenuAccessor
    {
        WorkflowMenuCollection WorkflowMenuCollection { get; }
        void Reload();
    }
}
