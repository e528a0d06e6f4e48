/*
 * For each complex variable, derives a type name from it and adds a TypeValue to the scope under
 * that name, wrapping the variable's complex contents.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
    public static class AutomaticTypes
    {
        public static void AddInferredTypes(IEnumerable<Model.Variables.ComplexVariable> variables, IMutableScope scope)
        {
            foreach (var variable in variables)
            {
                var name = TypeValue.CreateInferredTypeName(variable);
                scope.AddVariable(name, new TypeValue(name, variable.ComplexContents));
            }
        }
    }
}
