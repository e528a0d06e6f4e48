/*
 * Wraps a function from a library as a callable value, so a call forwards its arguments to that
 * library by name and does not evaluate any body of its own.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting
{
    internal class BuiltInFunctionValue : FunctionValue
    {
        string name;
        IFunctionLibrary functions;
        
        public BuiltInFunctionValue(string name, IFunctionLibrary functions)
        {
            this.name = name;
            this.functions = functions;
        }

        public override IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // An ExpressionValue argument is passed unevaluated as an ExpressionParameter. Every
            // other value is passed as a ValueParameter. The library and scope given to Call are
            // not used.
            var callArguments = arguments.Select(p => (!(p is ExpressionValue)) ? (FunctionParameter)new ValueParameter(p) : new ExpressionParameter(new CompiledExpression((p as ExpressionValue).Expression)));
            return functions.ExecuteFunction(name, callArguments.ToList());
        }
    }
}
