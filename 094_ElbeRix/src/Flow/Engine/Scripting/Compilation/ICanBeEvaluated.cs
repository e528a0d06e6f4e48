/*
 * Declares what a compiled expression must offer: evaluation against a scope with a literal
 * adapter, translation through an IExpressionTranslator, the symbols it uses, and whether it is
 * empty.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
	public interface ICanBeEvaluated
	{
		IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter);

	    T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);

	    bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope);

		IEnumerable<string> AllSymbols { get; }

		bool IsEmpty { get; }
    }
}
