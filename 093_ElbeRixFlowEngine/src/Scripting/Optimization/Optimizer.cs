/*
 * Exposes one static entry point that takes an expression node and leaves it unchanged.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;

namespace ElbeRix.Flow.Engine.Scripting.Optimization
{
    internal static class Optimizer
    {
        public static void OptimizeExpression(ExpressionNode node)
        { }
    }
}
