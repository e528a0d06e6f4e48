/*
 * Offers type tests and casts over the WorkflowVariable kinds, plus rebinding of complex variables
 * to another type space. The As methods use `as`, so they return null when the kind differs.
 * InTypeSpace rebuilds a variable only when its contents are derived. It then makes new contents
 * in the given type space with the same derived name. It returns a TableVariable for table types
 * and a RecordVariable for anything else. The new variable keeps only the name, so flags such as
 * Nullable or IsSystemVariable are not copied. Non-derived variables are returned unchanged.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public static class WorkflowVariableExtensions
    {
        public static ComplexVariable InTypeSpace<T>(this T self, ITypeSpace typeSpace) where T : ComplexVariable
        {
            if (self.ComplexContents.IsDerived())
            {
                var contents = new DerivedComplexContents(typeSpace, self.ComplexContents.AsDerived().Name);
                if (self.Type == WorkflowVariable.VariableType.Table )
                {
                    return new TableVariable(self.Name, contents);
                }

                return new RecordVariable(self.Name, contents);
            }

            return self;
        }

        public static bool IsSimple(this WorkflowVariable variable)
        {
            return variable is SimpleVariable;
        }

        public static SimpleVariable AsSimple(this WorkflowVariable variable)
        {
            return variable as SimpleVariable;
        }

        public static bool IsRecord(this WorkflowVariable variable)
        {
            return variable is RecordVariable;
        }

        public static RecordVariable AsRecord(this WorkflowVariable variable)
        {
            return variable as RecordVariable;
        }

        public static bool IsTable(this WorkflowVariable variable)
        {
            return variable is TableVariable;
        }

        public static TableVariable AsTable(this WorkflowVariable variable)
        {
            return variable as TableVariable;
        }

        public static bool IsComplex(this WorkflowVariable variable)
        {
            return variable is ComplexVariable;
        }

        public static ComplexVariable AsComplex(this WorkflowVariable variable)
        {
            return variable as ComplexVariable;
        }

        public static bool IsTuple(this WorkflowVariable variable)
        {
            return variable is TupleVariable;
        }
        public static TupleVariable AsTuple(this WorkflowVariable variable)
        {
            return variable as TupleVariable;
        }

    }
}
