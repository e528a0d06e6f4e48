/*
 * Adds signature helpers that format and enumerate parameters. Also defines the two kinds of
 * function parameter: one holding an IValue and one holding a CompiledExpression.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
    public static class FunctionSignatureExtensions
    {
        /// <summary>
        /// Called with a name argument, this resolves to the extension rather than
        /// object.ToString(). Example: name f with parameters x and y gives "f(x, y)", and zero
        /// parameters give "f()".
        /// </summary>
        public static string ToString(this IFunctionSignature signature, string name)
        {
            var result = new StringBuilder();
            result.Append(name);
            result.Append("(");
            foreach (var i in Enumerable.Range(0, signature.ParameterCount))
            {
                if (i > 0)
                    result.Append(", ");
                result.Append(signature.GetParameterName(i));
            }
            result.Append(")");

            return result.ToString();
        }

        public static IEnumerable<int> AllParameterIndexes(this IFunctionSignature signature)
        {
            return Enumerable.Range(0, signature.ParameterCount);
        }

        /// <summary>
        /// Parameters whose type name is null are skipped. The result can therefore be shorter than
        /// ParameterCount, and its positions need not match parameter indexes.
        /// </summary>
        public static IEnumerable<string> AllParameterTypeNames(this IFunctionSignature signature)
        {
            return signature.AllParameterIndexes().Select(i => signature.GetParameterTypeNameOrNull(i))
                .Where(n => n != null);
        }
    }

    /// <summary>
    /// A base with no members, so the two kinds are told apart only by their runtime type.
    /// </summary>
    public abstract class FunctionParameter
    {
    }

    public class ValueParameter : FunctionParameter
    {
        private IValue _value;

        public ValueParameter(IValue value)
        {
            Value = value;
        }

        public IValue Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    public class ExpressionParameter : FunctionParameter
    {
        private CompiledExpression _expression;

        public ExpressionParameter(CompiledExpression expression)
        {
            Expression = expression;
        }

        public CompiledExpression Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }
    }
}
