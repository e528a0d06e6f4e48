/*
 * Provides a static entry point for optimizing expressions; its body is empty, so the node passed
 * in is left unchanged.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting.Core;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Scripting.Optimization
{
    internal static class Optimizer
    {
        public static void OptimizeExpression(ExpressionNode node)
        {
        }
    }
}
