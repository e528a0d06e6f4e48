/*
 * Provides two scope levels that make type names usable both as variables and as types.
 * TypeSpaceScope asks an ITypeSpace whether a name is a type and builds a fresh TypeValue, with
 * contents derived from that space, on each lookup. AutomaticTypeSpaceScope instead precomputes
 * one TypeValue per complex variable, keyed by its inferred type name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
    internal class TypeSpaceScope : ChainedExpressionScope
    {
        private readonly ITypeSpace _typeSpace;

        public TypeSpaceScope(ITypeSpace typeSpace, IExpressionScope parent)
            : base(parent)
        {
            _typeSpace = typeSpace;
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _typeSpace.ContainsType(symbol);
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            // Builds the value without checking ContainsType, unlike ResolveTypeOnThisLevel.
            return new ValueTask<IValue>(new TypeValue(symbol, new DerivedComplexContents(_typeSpace, symbol)));
        }

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            return _typeSpace.ContainsType(typeName)
                ? new TypeValue(typeName, new DerivedComplexContents(_typeSpace, typeName)).ToSome()
                : Actually.No<TypeValue>();
        }
    }

    internal class AutomaticTypeSpaceScope : ChainedExpressionScope
    {
        private readonly Dictionary<string, TypeValue> _values = new Dictionary<string, TypeValue>();

        public AutomaticTypeSpaceScope(IEnumerable<ComplexVariable> types, IExpressionScope parent)
            : base(parent)
        {
            // This replaces the dictionary from the field initializer; ToDictionary throws
            // ArgumentException if two variables infer the same type name.
            _values = types.Select(t => new { Name = TypeValue.CreateInferredTypeName(t), Variable = t })
                .ToDictionary(t => t.Name, t => new TypeValue(t.Name, t.Variable.ComplexContents));
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _values.ContainsKey(symbol);
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            // The indexer throws KeyNotFoundException for a name that is not in the dictionary.
            return new ValueTask<IValue>(_values[symbol]);
        }

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            return _values.TryGetValue(typeName, out var type) ? type.ToSome() : Actually.No<TypeValue>();
        }
    }
}
