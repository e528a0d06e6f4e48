/*
 * UntypedVariable is a variable with no fixed type. Its _any flag is exposed as IsAny and passed
 * to VisitUntyped. It is always created as not nullable.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class UntypedVariable : WorkflowVariable
    {
        private readonly bool _any;

        public UntypedVariable(string name, bool any) : base(name, false)
        {
            _any = any;
        }

        public bool IsAny => _any;

        public override VariableType Type => VariableType.Untyped;

        public override T Accept<T>(IWorkflowVariableVisitor<T> visitor)
        {
            return visitor.VisitUntyped(_any);
        }

        public override WorkflowVariable CloneVariable()
        {
            // Copies only the name and the _any flag.
            return new UntypedVariable(Name, _any);
        }
    }
}
