/*
 * Base for callable script values: a function is generic when it declares type-argument names, and
 * Specialize binds those names to TypeValues and wraps itself in a SpecializedFunctionValue; other
 * operations raise SyntaxException.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
    public abstract class FunctionValue : ValueBase, ISpecializableValue
    {
        public abstract IFunctionSignature Signature { get; }

        public virtual IEnumerable<string> GenericTypeArgumentNames => Enumerable.Empty<string>();
        public bool IsGeneric => GenericTypeArgumentNames.Any();

        public bool IsGenericParameter(int index)
        {
            // A parameter is generic only when its declared type name matches one of the argument
            // names; a null type name gives false.
            var parameterType = Signature.GetParameterTypeNameOrNull(index);
            return parameterType != null && GenericTypeArgumentNames.Contains(parameterType);
        }

        public IValue Specialize(IEnumerable<TypeValue> typeValues)
        {
            if (!IsGeneric)
            {
                throw new SyntaxException("Cannot specialize a non-generic type.");
            }
            
            // Zip pairs by position and stops at the shorter list, so names T and U with one type
            // bind only T; a repeated name makes ToDictionary throw.
            var specializedNamePairs = GenericTypeArgumentNames.Zip(typeValues, (name, type) => new {name, type});
            var map = specializedNamePairs.ToDictionary(x => x.name, x => x.type);
            return new SpecializedFunctionValue(this, map);
        }


        protected override Exception GetNonSupportedOperationException(string name)
        {
            return new SyntaxException("Invalid operation on a function value.");
        }
    }
}
