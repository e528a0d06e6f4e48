/*
 * Adds nothing beyond WhereNodeBase, and its constructor only calls the base constructor.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    class WhereNode : WhereNodeBase
    {
        public WhereNode() : base() { }
    }
}
