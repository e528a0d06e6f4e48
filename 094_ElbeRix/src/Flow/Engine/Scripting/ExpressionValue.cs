/*
 * An undefined value that also carries an expression node.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class ExpressionValue : UndefinedValue
    {
        public ExpressionNode Expression { get; set; }
    }
}
