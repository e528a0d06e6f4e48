/*
 * Declares Tool as an Executable that has only a public parameterless constructor and no members
 * of its own.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Model.Packed;

namespace ElbeRix.Flow.Engine.Model
{
    public class Tool : Executable
    {
        public Tool()
        {
        }
    }
}
