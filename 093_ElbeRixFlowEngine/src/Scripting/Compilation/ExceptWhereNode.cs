/*
 * A where-filter variant that sets the base class's exclude flag and is never translatable.
 */
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class ExceptWhereNode : WhereNodeBase
    {
        public ExceptWhereNode()
        {
            exclude = true;
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return false;
        }
    }
}
