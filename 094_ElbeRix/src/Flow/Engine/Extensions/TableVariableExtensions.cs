/*
 * Converts a workflow table variable into its shared form, carrying only the name and a new list
 * of its field names.
 */
using System.Linq;
using ElbeRix.Flow.Communication.DC.Engine;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class TableVariableExtensions
    {
        public static SharedTableVariable ToSharedTableVariable(this TableVariable tableVariable)
        {
            return new SharedTableVariable {Name = tableVariable.Name, FieldNames = tableVariable.FieldNames().ToList()};
        }
    }
}
