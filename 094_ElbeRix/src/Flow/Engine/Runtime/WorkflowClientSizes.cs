/*
 * Client size categories; default(WorkflowClientSizes) is Small, not None, because Small is
 * declared first.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    public enum WorkflowClientSizes
    {
        Small,
        Large,
        None
    }
}
