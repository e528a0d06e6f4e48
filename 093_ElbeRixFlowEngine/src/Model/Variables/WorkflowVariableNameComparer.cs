/*
 * Treats two variables as equal when their names match ordinally, whatever their types. It hashes
 * the name to match.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class WorkflowVariableNameComparer : IEqualityComparer<WorkflowVariable>
    {
        public bool Equals(WorkflowVariable x, WorkflowVariable y)
        {
            return x.Name.Equals(y.Name);
        }

        public int GetHashCode(WorkflowVariable obj)
        {
            return obj.Name.GetHashCode();
        }
    }
}
