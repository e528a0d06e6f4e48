/*
 * Adds a type value for each complex variable to a mutable scope under its inferred type name, the
 * same key AutomaticTypeSpaceScope uses.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	public static class AutomaticTypes
	{
		public static void AddInferredTypes(IEnumerable<ComplexVariable> variables, IMutableScope scope)
		{
			foreach (var variable in variables)
			{
				var name = TypeValue.CreateInferredTypeName(variable);
				scope.AddVariable(name, new TypeValue(name, variable.ComplexContents));
			}
		}
	}
}
