/*
 * Client size categories, numbered implicitly from 0 in the order listed.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime
{
    public enum WorkflowClientSizes
    {
        Small,
        Large,
        None,
        Phone,
        Tablet,
        Desktop
    }
}
