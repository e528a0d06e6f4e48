/*
 * NullVariable stands for the null type. It is created with nullable false, its ToString returns
 * just its name, and Accept calls VisitNull.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class NullVariable : WorkflowVariable
    {
        public NullVariable(string name) : base(name, false)
        {

        }

        public override VariableType Type => VariableType.Null;

        /// <summary>
        /// Copies only the name. Nullable, TypeName and Module are not carried over.
        /// </summary>
        public override WorkflowVariable CloneVariable()
        {
            return new NullVariable(Name);
        }

        public override T Accept<T>(IWorkflowVariableVisitor<T> visitor)
        {
            return visitor.VisitNull();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
