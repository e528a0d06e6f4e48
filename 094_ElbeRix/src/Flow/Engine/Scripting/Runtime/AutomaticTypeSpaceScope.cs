/*
 * Scope layer that exposes a type value for each given complex variable, keyed by its inferred
 * type name.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	class AutomaticTypeSpaceScope : ChainedExpressionScope
	{
		readonly Dictionary<string, TypeValue> _values = new Dictionary<string, TypeValue>();

		public AutomaticTypeSpaceScope(IEnumerable<ComplexVariable> types, IExpressionScope parent) : base(parent)
		{
			// ToDictionary throws if two variables infer the same name, and its result replaces
			// the empty dictionary from the field initializer.
			_values = types.Select(t => new { Name = TypeValue.CreateInferredTypeName(t), Variable = t })
				.ToDictionary(t => t.Name, t => new TypeValue(t.Name, t.Variable.ComplexContents));
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			return _values.ContainsKey(symbol);
		}

		protected override IValue ResolveVariableOnThisLevel(string symbol)
		{
			// Indexing a name not held here throws KeyNotFoundException.
			return _values[symbol];
		}
	}
}
