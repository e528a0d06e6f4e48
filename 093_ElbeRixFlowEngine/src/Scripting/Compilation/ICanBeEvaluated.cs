/*
 * Compiled expression that evaluates to an IValue in a scope, or is translated into a T by a
 * translator. CanTranslate tests whether that translation is possible, and the expression also
 * lists its symbols and reports whether it is empty.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public interface ICanBeEvaluated
    {
        ValueTask<IValue> Evaluate(IExpressionScope scope, ILiteralAdapter adapter);
        ValueTask<T> Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);
        Task<bool> CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);

        IEnumerable<string> AllSymbols { get; }
        bool IsEmpty { get; }
    }
}
