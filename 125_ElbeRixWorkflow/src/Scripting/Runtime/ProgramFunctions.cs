/*
 * Defines an empty class with no state and a constructor that does nothing.
 */
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Scripting.Runtime
{
    internal class ProgramFunctions
    {
        public ProgramFunctions()
        {
        }
    }
}
