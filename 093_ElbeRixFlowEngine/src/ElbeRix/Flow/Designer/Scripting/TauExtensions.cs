/*
 * Converts a script type into a workflow variable by running the shared type-to-variable visitor,
 * then renaming the placeholder-named result.
 */
using Engine.Scripting2;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Scripting {
    public static class TauExtensions {
        public static WorkflowVariable ToVariable(this Tau type, string name) {
            return type.Accept(TypeToVariableVisitor.Instance, Unit.Instance).CloneAndRename(name);
        }
    }
}
