/*
 * UnionVariable describes a value that may be any one of several case variables. It also holds a
 * JoinType, which is not passed to the visitor: VisitUnion receives only the cases and the
 * nullable flag.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class UnionVariable : WorkflowVariable
    {
        public UnionVariable(string name, IReadOnlyCollection<WorkflowVariable> cases, bool nullable, VariableType joinType) : base(name, nullable)
        {
            Cases = cases;
            JoinType = joinType;
        }

        public override VariableType Type => VariableType.Union;

        public IReadOnlyCollection<WorkflowVariable> Cases { get; }
        public VariableType JoinType { get; }

        public override T Accept<T>(IWorkflowVariableVisitor<T> visitor)
        {
            return visitor.VisitUnion(Cases, Nullable);
        }

        public override WorkflowVariable CloneVariable()
        {
            // Each case is cloned into a new array, so the clone does not share case objects with
            // the original. JoinType, TypeName and Module are copied.
            return new UnionVariable(Name, Cases.Select(c => c.CloneVariable()).ToArray(), Nullable, JoinType) { TypeName = TypeName, Module = Module };
        }
    }
}
