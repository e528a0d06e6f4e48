/*
 * Exposes a module's functions and types to member access: Dot looks a symbol up first in the
 * function map and then in the type space, so a function shadows a type of the same name, and it
 * throws SyntaxException when neither has it.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class ModuleValue : ValueBase
    {
        readonly IFunctionMap _functions;
        readonly ITypeSpace _types;


        public override ValueTask<IValue> Dot(string symbol)
        {
            if (_functions.ContainsFunction(symbol))
            {
                return new ValueTask<IValue>(_functions.GetFunction(symbol));
            }

            if (_types.ContainsType(symbol))
            {
                // The contents are a DerivedComplexContents bound to the type space, so they are
                // resolved through _types by name; a new TypeValue is built on each access.
                return new ValueTask<IValue>(new TypeValue(symbol, new DerivedComplexContents(_types, symbol)));
            }

            throw new SyntaxException($"Cannot resolve function '{symbol}'");
        }

        public ModuleValue(IFunctionMap functions) : this(functions, new TypeCollection())
        {
        }

        public ModuleValue(IFunctionMap functions, ITypeSpace types)
        {
            _functions = functions;
            _types = types;
        }

        public IFunctionMap Functions => _functions;
        public ITypeSpace Types => _types;

        protected override Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException($"The {name} operation cannot be used on a Module");
        }
    }
}
