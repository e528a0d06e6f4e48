/*
 * Calls a function that is itself the result of an expression. The callee expression is evaluated
 * first, then the arguments in order, and a generic function is specialized from its argument
 * values before the call. Specialization binds each generic type name to the complex contents of
 * an argument declared with that type. Outside run time it first demands that those arguments are
 * complex and agree for each type name. Translation is limited to a callee that is a lone symbol
 * the translator supports.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Analysis;
using ElbeRix.Flow.Engine.Scripting.Translation;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
    // Represents an object property invocation
    internal class FunctionCallNode : OperandNode
    {
        public ExpressionNode FunctionExpression { get; set; }
        public List<OperandNode> ParameterNodes { get; set; }

        public override IValue Evaluate(IExpressionScope scope, ILiteralAdapter adapter)
        {
            // The callee value must be a FunctionValue; anything else throws before any argument
            // is evaluated.
            var value = FunctionExpression.Evaluate(scope, adapter);
            var function = value as FunctionValue;

            if (function == null)
                throw new System.Exception("The expression does not return a function");

            List<IValue> parameters = ParameterNodes.Select(n => n.Evaluate(scope, adapter)).ToList();
            
            // Strict checking applies only when the scope is not at run time.
            if (function.IsGeneric)
                function = InferTypeParametersIfPossible(function, parameters, ! scope.IsRuntime);

            // The function is still generic here when inference was not possible, because some
            // type argument appears in no parameter type.
            if (function.IsGeneric)
                throw new SyntaxException("Generic functions must be specialized before calling.");

            return function.Call(parameters, scope, adapter);
        }

        public override IEnumerable<ContextualizedNode> FindAllNodes(ExpressionContext context)
        {
            // Callee nodes come first, then each parameter's nodes, all in the given context
            // rather than a child context.
            return FunctionExpression.FindAllNodes(context)
                .Concat(ParameterNodes.SelectMany(p => p.FindAllNodes(context)));
        }

        public override bool CanTranslate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            return FunctionExpression.HasSingleChild<SymbolNode>() 
                && translator.SupportsFunction(FunctionExpression.GetSingleChild<SymbolNode>().SymbolName)
                && ParameterNodes.All(p => p.CanTranslate(translator, scope));
        }

        public override T Translate<T>(IExpressionTranslator<T> translator, IExpressionScope scope)
        {
            if ( ! FunctionExpression.HasSingleChild<SymbolNode>())
                throw new ExpressionTranslatorException("Implicit or generic functions");

            var functionName = FunctionExpression.GetSingleChild<SymbolNode>().SymbolName;
            // Lazy sequence; each parameter is translated when the translator enumerates it.
            var parameters = ParameterNodes.Select(n => n.Translate(translator, scope));

            return translator.FunctionCall(functionName, parameters);
        }

        private static FunctionValue InferTypeParametersIfPossible(FunctionValue function, IList<IValue> parameters, bool strictCheck)
        {
            var parameterTypeNames = function.Signature.AllParameterTypeNames();

            // A type argument that appears in no parameter type cannot be inferred, so the
            // function is returned still generic.
            if ( ! function.GenericTypeArgumentNames.All(a => parameterTypeNames.Contains(a)))
                return function;

            // Builds one template per generic parameter position, pairing its declared type name
            // with a variable describing the argument at that index; for example, f<T>(T a, T b)
            // gives two templates named T.
            var templates = function.Signature.AllParameterIndexes()
                .Where(i => function.IsGenericParameter(i))
                .Select(i => new
                {
                    GenericArgumentName = function.Signature.GetParameterTypeNameOrNull(i),
                    TemplateValue = DescribeValue(parameters[i])
                })
                .ToList();

            if (strictCheck)
            {
                if (! templates.All(t => t.TemplateValue.IsComplex()))
                    throw new SyntaxException("All generic parameters must be non-simple.");

                // Finds the first type name whose bound arguments are not all equal; for f<T>(T a,
                // T b) called with two complex values that differ, T is reported as ambiguous.
                string ambiguous = templates.Select(t => t.GenericArgumentName)
                    .Distinct()
                    .FirstOrDefault(n => ! WorkflowVariable.AreAllVariablesEqual(
                        templates.Where(t => t.GenericArgumentName == n).Select(t => t.TemplateValue)
                    ));

                if (ambiguous != null)
                    throw new SyntaxException(string.Format("Ambiguous specification of type argument '{0}'", ambiguous));
            }

            // Keeps one template per type name and maps that name to a TypeValue built from the
            // argument's complex contents.
            var dict = templates.Distinct(t => t.GenericArgumentName)
                .ToDictionary(t => t.GenericArgumentName, t => new TypeValue(t.GenericArgumentName, t.TemplateValue.AsComplex().ComplexContents));
            // Orders the inferred types by the function's own list of generic argument names,
            // which is the order Specialize receives them in.
            var types = function.GenericTypeArgumentNames.Select(t => dict[t]);

            return function.Specialize(types) as FunctionValue;
        }

        /// <summary>
        /// Variables are used as they are, trinkets are converted to a variable named "_", and any
        /// other value throws.
        /// </summary>
        private static WorkflowVariable DescribeValue(IValue value)
        {
            if (value.IsVariable())
                return value.AsVariable().Variable;
            if (value.IsTrinket())
                return value.AsTrinket().Trinket.ToVariable("_");
            throw new SyntaxException("Expected a value.");
        }

        public override string Description
        {
            get { return "function call"; }
        }
    }
}
