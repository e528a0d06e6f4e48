/*
 * Builds a callable built-in function from a declaration string, or through chained WithParameter
 * calls. Parse tokenizes the declaration with the latest script version and takes the first symbol
 * as the function name. Each following symbol becomes a parameter, and a leading Times token marks
 * that parameter as repeated. The signature is built lazily from the parameter list. Call converts
 * the arguments and runs the function by name in the function library that the scope creates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Represents a built-in function whose signature is parsed from a declaration.
    /// </summary>
    internal class BuiltInFunctionValue : FunctionValue
    {
        private readonly string name;

        /// <summary>
        /// Cached signature: it stays null until Signature is first read and is reset by
        /// WithParameter.
        /// </summary>
        private IFunctionSignature signature;

        private readonly List<ParameterDefinition> parameters = new List<ParameterDefinition>();

        public BuiltInFunctionValue(string name)
        {
            this.name = name;
        }

        public string Name => name;

        public BuiltInFunctionValue WithParameter(string paramName, FunctionParameterKind kind)
        {
            // Drops the cached signature so the next Signature read creates a new one.
            signature = null;
            parameters.Add(new ParameterDefinition { Kind = kind, Name = paramName });

            return this;
        }

        public class ParameterDefinition
        {
            public string Name { get; set; }

            public FunctionParameterKind Kind { get; set; }
        }

        public IReadOnlyList<ParameterDefinition> Parameters => parameters;

        public override IFunctionSignature Signature => signature ?? (signature = new BuiltInFunctionValueSignature(this));

        public static BuiltInFunctionValue Parse(string declaration)
        {
            var tokens = new Tokenizer(FlowScriptContext.LatestVersion).Tokenize(declaration, false);
            var reader = new TokenReader(declaration, tokens);

            reader.Read();
            reader.Expect(Tokenizer.TokenType.Symbol);

            var functionName = reader.ExtractCurrent();
            var result = new BuiltInFunctionValue(functionName);

            reader.Read();
            reader.Expect(Tokenizer.TokenType.OpeningParanthesis);
            reader.Read();

            // Parameters are read until a closing parenthesis, and any tokens after it are
            // ignored.
            while (!reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
            {
                var isRepeated = false;

                if (reader.CurrentIs(Tokenizer.TokenType.Times))
                {
                    isRepeated = true;
                    reader.Read();
                }

                reader.Expect(Tokenizer.TokenType.Symbol);
                var symbol = reader.ExtractCurrent();

                result.WithParameter(symbol, isRepeated ? FunctionParameterKind.Repeated : FunctionParameterKind.Standard);
                reader.Read();

                // A comma between parameters is optional, so "f(a b)" yields the same two
                // parameters as "f(a, b)".
                if (reader.CurrentIs(Tokenizer.TokenType.Comma))
                {
                    reader.Read();
                }
            }

            return result;
        }

        public override ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // ExpressionValue arguments are passed as compiled expressions and other values are
            // passed as they are. ToList on the call below runs this lazy projection once.
            var parameters = arguments.Select<IValue, FunctionParameter>(p =>
            {
                if (p is ExpressionValue expression)
                {
                    return new ExpressionParameter(new CompiledExpression(expression.Expression));
                }

                return new ValueParameter(p);
            });
            var functions = scope.CreateFunctionLibrary();

            return functions.ExecuteFunction(name, parameters.ToList());
        }
    }
}
