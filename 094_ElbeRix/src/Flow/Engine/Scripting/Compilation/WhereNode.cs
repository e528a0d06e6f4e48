/*
 * A concrete where-clause node whose behavior comes entirely from WhereNodeBase.
 */
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class WhereNode : WhereNodeBase
    {
        public WhereNode()
        { }
    }
}
