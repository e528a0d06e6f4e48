/*
 * SequenceVariable describes a sequence whose elements follow ElementType. It starts as not
 * nullable, and the visitor receives the element type together with the Nullable flag.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class SequenceVariable : WorkflowVariable
    {
        public SequenceVariable(string name, WorkflowVariable elementType) : base(name, false)
        {
            ElementType = elementType;
        }

        public override T Accept<T>(IWorkflowVariableVisitor<T> visitor)
        {
            return visitor.VisitSequence(ElementType, Nullable);
        }

        public override VariableType Type => VariableType.Sequence;

        public WorkflowVariable ElementType { get; }

        public override WorkflowVariable CloneVariable()
        {
            // The clone shares the same ElementType object instead of cloning it, and copies
            // Nullable, TypeName and Module.
            return new SequenceVariable(Name, ElementType) { Nullable = Nullable, TypeName = TypeName, Module = Module };
        }
    }
}
