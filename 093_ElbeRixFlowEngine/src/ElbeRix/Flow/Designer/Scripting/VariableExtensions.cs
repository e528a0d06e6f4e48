using Engine.Scripting2;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Scripting {
    public static class VariableExtensions {
        /// <summary>
        /// The script type a variable describes, with type references resolved in the given
        /// universe and modules.
        /// </summary>
        public static Tau ToType(this WorkflowVariable variable, IEnvironment<TypeConstructor> universe, IEnvironment<ITypeContainer> modules) {
            return variable.ToType(new VariableToTypeVisitor(universe, modules));
        }

        public static Tau ToType(this WorkflowVariable variable, IWorkflowVariableVisitor<Tau> visitor) {
            return variable.Accept(visitor);
        }
    }
}
