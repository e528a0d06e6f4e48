/*
 * IWorkflowVariableVisitor has one method for each variable kind. Each WorkflowVariable's Accept
 * calls the method for its kind. T is covariant (out), so a visitor of a derived result type can
 * be used where a base result type is expected.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IWorkflowVariableVisitor<out T>
    {
        T VisitSimple(SimpleType type, bool nullable, string knownValueOrNull);
        T VisitUntyped(bool any);
        T VisitNull();
        T VisitVoid();
        T VisitRecord(IComplexContents contents, bool nullable);
        T VisitTable(IComplexContents contents, bool nullable);
        T VisitSequence(WorkflowVariable inner, bool nullable);
        T VisitUnion(IReadOnlyCollection<WorkflowVariable> cases, bool nullable);
    }
}
