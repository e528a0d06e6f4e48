/*
 * Resolves a bare name at evaluation time, preferring a scope variable over a library function of
 * the same name.
 */
using ElbeRix.Workflow.Scripting.Analysis;

namespace ElbeRix.Workflow.Scripting.Compilation
{
    internal class SymbolNode : OperandNode
    {
        public string SymbolName { get; private set; }

        public SymbolNode(string variableName)
        {
            SymbolName = variableName;
        }

        public override IValue Evaluate(IExpressionScope scope, IFunctionLibrary library, ILiteralAdapter adapter)
        {
            // If the scope defines a variable with the same name as a library function, the
            // variable wins. Only when neither exists does VariableNotResolvedException follow.
            if (scope.HasVariable(SymbolName))
            {
                return scope.ResolveVariable(SymbolName);
            }
            else if (library.HasFunction(SymbolName))
            {
                return new BuiltInFunctionValue(SymbolName, library);
            }
            else
            {
                throw new VariableNotResolvedException(SymbolName);
            }
        }

        public override string ToString()
        {
            return "SymbolNode: " + SymbolName;
        }
    }
}
