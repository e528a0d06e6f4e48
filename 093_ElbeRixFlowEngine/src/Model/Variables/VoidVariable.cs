/*
 * VoidVariable is an internal variable kind for the void type. It is created as not nullable,
 * Accept calls VisitVoid, and a clone keeps only the name.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    internal class VoidVariable : WorkflowVariable
    {
        public VoidVariable(string name) : base(name, false)
        {
        }

        public override VariableType Type => VariableType.Void;

        public override T Accept<T>(IWorkflowVariableVisitor<T> visitor)
        {
            return visitor.VisitVoid();
        }

        public override WorkflowVariable CloneVariable()
        {
            return new VoidVariable(Name);
        }
    }
}
