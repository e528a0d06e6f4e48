using System;

namespace ElbeRix.Workflow.Steps
{
    /// <summary>The main step of an empty workflow: it does nothing and leads nowhere.</summary>
    [Serializable]
    public class NullStep : Step
    {
    }
}
