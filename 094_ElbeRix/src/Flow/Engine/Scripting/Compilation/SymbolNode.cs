/*
 * Resolves a bare name in a fixed order: a scope variable, then a function from the scope's
 * function library, then the words nil, true and false. CanEvaluate checks the same sources that
 * EvaluateSymbol uses, and EvaluateSymbol throws VariableNotResolvedException when none of them
 * match. Translation hands the raw name to the translator.
 */
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;

namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    internal class SymbolNode : OperandNode
    {
        public string SymbolName { get; private set; }

        public SymbolNode(string variableName)
        {
            this.SymbolName = variableName;
        }

        internal static bool CanEvaluate(string symbol, IExpressionScope scope)
        {
            return (scope.HasVariable(symbol) ||
					scope.CreateFunctionLibrary().HasFunction(symbol) ||
					symbol == "nil" ||
                    symbol == "true" ||
                    symbol == "false");
        }
        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return true;
        }

	    /// <summary>
	    /// The order decides shadowing: a variable named true wins over the literal, and a function
	    /// named nil wins over the nil value. CreateFunctionLibrary is called again on every lookup
	    /// that misses the variables.
	    /// </summary>
	    internal static IValue EvaluateSymbol(string symbol, IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (scope.HasVariable(symbol))
                return scope.ResolveVariable(symbol);
            var functions = scope.CreateFunctionLibrary();
            if (functions.HasFunction(symbol))
                return functions.GetFunctionValue(symbol);
            if (symbol == "nil")
                return new NilComparisonValue(adapter);
            if (symbol == "true")
                return adapter.TrueValue;
            if (symbol == "false")
                return adapter.FalseValue;

			// No token is known here, so the exception's Token is null.
			throw new VariableNotResolvedException(symbol);
        }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            return EvaluateSymbol(SymbolName, scope, adapter);
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return translator.Symbol(this.SymbolName);
        }

		public override string Description { get { return "symbol"; } }

        public override string ToString()
        {
            return "SymbolNode: " + this.SymbolName;
        }
    }
}
