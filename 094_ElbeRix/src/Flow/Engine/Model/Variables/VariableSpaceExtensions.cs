using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Framework.Core.Expansion;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Contains helper methods relating to <see cref="IVariableSpace"/> implementations.
    /// </summary>
    public static class VariableSpaceExtensions
    {
        /// <summary>
        /// Determines whether or not a variable usage can be resolved in the given variable space.
        /// </summary>
        /// <remarks>
        /// By "resolved" we mean that the main variable name can be found in the current scope or a parent scope and that any field name usages within this variable
        /// resolve to an existing field of the root variable value.
        /// </remarks>
        public static bool CanResolve(this IVariableSpace space, VariableUsage usage)
        {
            // A null usage is rejected here; every resolve call depends on this check.
            if (usage == null)
                throw new ArgumentNullException("usage");

            // VariableUsage guarantees the path has at least one element, so First never fails.
            var variable = space.GetVariableOrNull(usage.Path.First());
            if (variable == null)
                return false;

            foreach (var fieldName in usage.Path.Skip(1))
            {
                // Only record variables can be stepped into; a field path on a table or a simple
                // variable does not resolve.
                var recordVar = variable as RecordVariable;
                if (recordVar == null)
                    return false;
                if (!recordVar.Members.ContainsKey(fieldName))
                    return false;

                // Each segment moves one level down, for example "customer.history" reads the
                // history member of customer.
                variable = recordVar.Members[fieldName];
            }

            // The type of the last variable in the path must equal the expected type exactly; a
            // record where a simple variable is expected fails.
            if (usage.ExpectedType != variable.Type)
                return false;

            return true;
        }

        /// <summary>
        /// Resolves a variable usage to a <see cref="WorkflowVariable"/> instance.
        /// </summary>
        /// <exception cref="Exception">If the variable usage cannot be resolved</exception>
        public static WorkflowVariable Resolve(this IVariableSpace space, VariableUsage usage)
        {
            return space.Resolve<WorkflowVariable>(usage);
        }

        /// <summary>
        /// Resolves a variable usage to a <see cref="WorkflowVariable"/> instance.
        /// </summary>
        /// <exception cref="Exception">If the variable usage cannot be resolved</exception>
        public static T Resolve<T>(this IVariableSpace space, VariableUsage usage) where T:WorkflowVariable
        {
            if (usage == null)
                throw new ArgumentNullException("usage");

            // CanResolve is checked first, so the loop and cast below can assume every step exists
            // and is a record.
            if (!space.CanResolve(usage))
                throw new Exception("Cannot resolve the variable.");

            var variable = space.GetVariableOrNull(usage.Path.First());
            foreach (var fieldName in usage.Path.Skip(1))
                variable = ((RecordVariable) variable).Members[fieldName];

            // This cast throws if T does not match the resolved variable's actual class.
            return (T)variable;
        }

        /// <summary>
        /// Indicates whether the variable space contains a <see cref="SimpleVariable"/> with the given name.
        /// </summary>
        public static bool ContainsSimpleVariable(this IVariableSpace space, string variableName)
        {
            // False both when the name is missing and when the variable has another type.
            return space.GetVariableOrNull(variableName) is SimpleVariable;
        }

        /// <summary>
        /// Indicates whether the variable space contains a <see cref="RecordVariable"/> with the given name.
        /// </summary>
        public static bool ContainsRecordVariable(this IVariableSpace space, string variableName)
        {
            return space.GetVariableOrNull(variableName) is RecordVariable;
        }

        /// <summary>
        /// Indicates whether the variable space contains a <see cref="TableVariable"/> with the given name.
        /// </summary>
        public static bool ContainsTableVariable(this IVariableSpace space, string variableName)
        {
            return space.GetVariableOrNull(variableName) is TableVariable;
        }

        /// <summary>
        /// Gets a <see cref="SimpleVariable"/> with the given name from the space. It will throw an exception if there no variable with the given
        /// name, or if the variable is not a simple variable.
        /// </summary>
        public static SimpleVariable GetSimpleVariable(this IVariableSpace space, string variableName)
        {
            // The cast throws InvalidCastException when the variable has another type.
            return (SimpleVariable) space.GetVariable(variableName);
        }

        /// <summary>
        /// Gets a <see cref="RecordVariable"/> with the given name from the space. It will throw an exception if there no variable with the given
        /// name, or if the variable is not a record variable.
        /// </summary>
        public static RecordVariable GetRecordVariable(this IVariableSpace space, string variableName)
        {
            return (RecordVariable) space.GetVariable(variableName);
        }

        /// <summary>
        /// Gets a <see cref="TableVariable"/> with the given name from the space. It will throw an exception if there no variable with the given
        /// name, or if the variable is not a table variable.
        /// </summary>
        public static TableVariable GetTableVariable(this IVariableSpace space, string variableName)
        {
            return (TableVariable)space.GetVariable(variableName);
        }

        /// <summary>
        /// Creates a new <see cref="ChainedVariableSpace"/> with this variable space as its inner space and the provided outer space.
        /// </summary>
        public static IVariableSpace Chain(this IVariableSpace inner, IVariableSpace outer)
        {
            return new ChainedVariableSpace(inner, outer);
        }

        /// <summary>
        /// Returns a <see cref="ITrinketSpace"/> containing empty trinkets for each of the variables in this space.
        /// </summary>
        public static ITrinketSpace ToEmptyTrinkets(this IVariableSpace space)
        {
            // Every variable gets a fresh empty value; ToEmptyTrinket() on a record evaluates no
            // default values.
            return new TrinketDictionary(space.ToDictionary(v => v.Name, v => v.ToEmptyTrinket()));
        }

        /// <summary>
        /// Returns a <see cref="ExclusionVariableSpace"/> that excludes from this variable space all variable names
        /// specified in <paramref name="names"/>.
        /// </summary>
        public static IVariableSpace Exclude(this IVariableSpace space, IEnumerable<string> names)
        {
            return new ExclusionVariableSpace(space, names);
        }
    }
}
