/*
 * Pairs a workflow variable with a trinket, both exposed as read-only properties.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface ITrinketAndVariable
    {
        WorkflowVariable Variable { get; }
        Trinket Trinket { get; }
    }
}
