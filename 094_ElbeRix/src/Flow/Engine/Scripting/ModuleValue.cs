/*
 * Exposes a set of functions and types as one script value. Member access such as Module.Name is
 * resolved first against the function map and then against the type space. Any other operation
 * raises a syntax error that names the operation.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class ModuleValue : ValueBase
    {
        private readonly IFunctionMap _functions;
        private readonly ITypeSpace _types;

        public ModuleValue(IFunctionMap functions) : this(functions, new TypeCollection()) { }

        public ModuleValue(IFunctionMap functions, ITypeSpace types)
        {
            _functions = functions;
            _types = types;
        }

        public override IValue Dot(string symbol)
        {
            // If a name is both a function and a type, the function wins. A name found in neither
            // reports as an unresolved function.
            if (_functions.ContainsFunction(symbol))
                return _functions.GetFunction(symbol);
            // The type value is built over the type space and the name, the same form
            // NativeTypeCollection.GetIndirectTypeValue produces.
            if (_types.ContainsType(symbol))
                return new TypeValue(symbol, new DerivedComplexContents(_types, symbol));
            throw new SyntaxException(string.Format("Cannot resolve function '{0}'", symbol));
        }

        public IFunctionMap Functions { get { return _functions; } }

        public ITypeSpace Types { get { return _types; } }

        protected override Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException(string.Format("The {0} operation cannot be used on a Module", name));
        }
    }
}
