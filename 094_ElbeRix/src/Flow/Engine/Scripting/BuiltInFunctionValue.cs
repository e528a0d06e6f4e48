/*
 * Describes a built-in script function by name and an ordered parameter list, either assembled
 * with WithParameter or parsed from a declaration such as "f(a, *b)". Calling it runs no logic
 * here: the arguments are wrapped and handed, with the name, to the function library the current
 * scope creates. BuiltInFunctionValueSignature exposes the parameter list to signature consumers,
 * reporting each parameter as required and with no type name or type definition.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Scripting.Compilation;

    internal class BuiltInFunctionValue : FunctionValue
    {
        public BuiltInFunctionValue(string name)
        {
            this.name = name;
        }

        private string name;
        public string Name { get { return name; } }

        /// <summary>
        /// Appends a parameter and drops the cached signature so the next Signature read builds a
        /// fresh one; returns this so calls can be chained.
        /// </summary>
        public BuiltInFunctionValue WithParameter(string name, FunctionParameterKind kind)
        {
            this.signature = null;

            this.parameters.Add(new ParameterDefinition
              {
                  Kind = kind,
                  Name = name
              });

            return this;
        }

        private readonly List<ParameterDefinition> parameters = new List<ParameterDefinition>();

        public IList<ParameterDefinition> Parameters
        {
            get { return parameters; }
        }

        public class ParameterDefinition
        {
            public string Name { get; set; }
            public FunctionParameterKind Kind { get; set; }
        }

        private IFunctionSignature signature;
        public override IFunctionSignature Signature
        {
            get
            {
                // Built on first read and reused until WithParameter clears it; the signature
                // reads Parameters live in any case.
                return signature ?? (signature = new BuiltInFunctionValueSignature(this));
            }
        }

        /// <summary>
        /// Parses declarations such as "f(a, *b)". A leading * marks a lazy parameter and commas
        /// are optional. Whitespace between tokens is skipped by the tokenizer.
        /// </summary>
        public static BuiltInFunctionValue Parse(string declaration)
        {
            var tokenizer = new Tokenizer();
            var tokens = tokenizer.Tokenize(declaration, skipCommentsAndWhitespace: true);
            var reader = new TokenReader(declaration, tokens);
            reader.Read();

            // Take function name.
            reader.Expect(Tokenizer.TokenType.Symbol);
            var functionName = reader.ExtractCurrent();
            var function = new BuiltInFunctionValue(functionName);

            reader.Read();
            reader.Expect(Tokenizer.TokenType.OpeningParanthesis);
            reader.Read();

            // Read parameters.
            while (!reader.CurrentIs(Tokenizer.TokenType.ClosingParanthesis))
            {
                // A leading Times token (*) switches isOptional on, which selects
                // FunctionParameterKind.Lazy, otherwise Normal; for "f(a, *b)" this gives a as
                // Normal and b as Lazy.
                var isOptional = false;

                if (reader.CurrentIs(Tokenizer.TokenType.Times))
                {
                    isOptional = true;
                    reader.Read();
                }

                reader.Expect(Tokenizer.TokenType.Symbol);
                var parameterName = reader.ExtractCurrent();
                function.WithParameter(parameterName, isOptional ? FunctionParameterKind.Lazy : FunctionParameterKind.Normal);
                reader.Read();

                // The comma is skipped only when present, so "f(a b)" parses the same as "f(a,
                // b)"; the loop ends at the closing parenthesis.
                if (reader.CurrentIs(Tokenizer.TokenType.Comma))
                    reader.Read();
            }

            return function;
        }

        public override IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // ExpressionValue arguments are passed on as compiled expressions rather than values;
            // every other argument is wrapped as a ValueParameter.
            IEnumerable<FunctionParameter> functionParams = arguments.Select(p => p is ExpressionValue ?
                (FunctionParameter)new ExpressionParameter(new CompiledExpression(((ExpressionValue)p).Expression)) :
                (FunctionParameter)new ValueParameter(p));

            // Asks the scope for its function library and executes the function there by name; the
            // declared parameters are not consulted on this path.
            return scope
                .CreateFunctionLibrary()
                .ExecuteFunction(this.name, functionParams.ToList());
        }
    }

    internal class BuiltInFunctionValueSignature : IFunctionSignature
    {
        private readonly BuiltInFunctionValue _func;

        public BuiltInFunctionValueSignature(BuiltInFunctionValue func)
        {
            this._func = func;
        }

        public int ParameterCount
        {
            get { return this._func.Parameters.Count; }
        }

        public FunctionParameterKind GetParameterKind(int index)
        {
            return this._func.Parameters[index].Kind;
        }

        public string GetParameterName(int index)
        {
            return this._func.Parameters[index].Name;
        }

        /// <summary>
        /// Null here and in GetParameterTypeNameOrNull, so FunctionValue.IsGenericParameter is
        /// false for every parameter of a built-in function.
        /// </summary>
        public ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable GetParameterTypeDefinition(int index, IExpressionScope scope)
        {
            return null;
        }

        public string GetParameterTypeNameOrNull(int index)
        {
            return null;
        }

        /// <summary>
        /// Every parameter counts as required, including lazy ones.
        /// </summary>
        public bool IsRequired(int index)
        {
            return true;
        }
    }
}
