/*
 * Adds typed lookup, path resolution and composition helpers to variable spaces. A VariableUsage
 * path is followed by looking up its root name in the space and then stepping through record
 * members one name at a time. CanResolve makes that walk without throwing and also requires the
 * final variable's type to equal the expected type. Resolve calls CanResolve first, so its own
 * walk can cast and index without checks. The Contains helpers use the null-returning lookup and
 * test the class, while the Get helpers cast the result of GetVariable.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public static class VariableSpaceExtensions
    {
        public static bool CanResolve(this IVariableSpace space, VariableUsage usage)
        {
            if (usage == null)
                return false;

            WorkflowVariable next = space.GetVariableOrNull(usage.Path[0]);

            if (next == null)
                return false;

            // Only records can be stepped into: for customer.address.city, customer and address
            // must be RecordVariables and city a member of address; a table or simple variable
            // partway along gives false.
            for (int i = 1; i < usage.Path.Count; i++)
            {
                var record = next as RecordVariable;
                if (record == null)
                    return false;

                if (!record.Members.TryGet(usage.Path[i], out next))
                    return false;
            }

            // Only the last variable's type is compared, e.g. Simple:customer.name is true for a
            // record customer with a simple member name.
            return usage.ExpectedType == next.Type;
        }

        public static WorkflowVariable Resolve(this IVariableSpace space, VariableUsage usage)
        {
            return space.Resolve<WorkflowVariable>(usage);
        }

        public static T Resolve<T>(this IVariableSpace space, VariableUsage usage) where T : WorkflowVariable
        {
            if (usage == null)
                throw new ArgumentNullException(nameof (usage));
            // After this check every intermediate step is a record and each member exists, which
            // the unchecked casts and indexing below depend on.
            if (!space.CanResolve(usage))
                throw new Exception("Cannot resolve the variable.");

            WorkflowVariable next = space.GetVariableOrNull(usage.Path[0]);

            for (int i = 1; i < usage.Path.Count; i++)
            {
                next = ((RecordVariable) next).Members[usage.Path[i]];
            }

            // The cast is to T, not checked against ExpectedType; a T that does not match the
            // resolved class throws InvalidCastException.
            return (T) next;
        }

        public static bool ContainsSimpleVariable(this IVariableSpace space, string variableName)
        {
            return space.GetVariableOrNull(variableName) is SimpleVariable;
        }

        public static bool ContainsRecordVariable(this IVariableSpace space, string variableName)
        {
            return space.GetVariableOrNull(variableName) is RecordVariable;
        }

        public static bool ContainsTableVariable(this IVariableSpace space, string variableName)
        {
            return space.GetVariableOrNull(variableName) is TableVariable;
        }

        public static SimpleVariable GetSimpleVariable(this IVariableSpace space, string variableName)
        {
            // Throws InvalidCastException if the variable is of another class.
            return (SimpleVariable) space.GetVariable(variableName);
        }

        public static RecordVariable GetRecordVariable(this IVariableSpace space, string variableName)
        {
            return (RecordVariable) space.GetVariable(variableName);
        }

        public static TableVariable GetTableVariable(this IVariableSpace space, string variableName)
        {
            return (TableVariable) space.GetVariable(variableName);
        }

        public static IVariableSpace Chain(this IVariableSpace inner, IVariableSpace outer)
        {
            return new ChainedVariableSpace(inner, outer);
        }

        /// <summary>
        /// Keys each variable's empty trinket by its Name; no scope is passed, so record defaults
        /// are not evaluated here.
        /// </summary>
        public static async ValueTask<ITrinketSpace> ToEmptyTrinkets(this IVariableSpace space)
        {
            return new TrinketDictionary(
                await space.ToDictionaryAsyncValue(v => v.Name, v => v.ToEmptyTrinket()));
        }

        public static IVariableSpace Exclude(this IVariableSpace space, System.Collections.Generic.IEnumerable<string> names)
        {
            return new ExclusionVariableSpace(space, names);
        }
    }
}
