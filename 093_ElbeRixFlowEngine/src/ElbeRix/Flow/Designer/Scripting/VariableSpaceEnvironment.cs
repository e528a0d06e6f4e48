/*
 * Exposes a workflow variable space as a name-to-symbol environment for script type checking. Each
 * lookup converts the stored variable to a type on demand against the built-in types and the given
 * modules, so no result is cached.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Scripting2;
using Engine.Scripting2.Typing;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Scripting {
    public class VariableSpaceEnvironment :  IEnvironment<Symbol> {
        private readonly IVariableSpace _variableSpace;
        private readonly IEnvironment<ITypeContainer> _modules;

        public VariableSpaceEnvironment(IVariableSpace variableSpace, IEnvironment<IModule<Symbol>> modules) {
            _variableSpace = variableSpace;
            // Each module is cast to its type-container view, the form that ToType takes.
            _modules = modules.Select(m => (ITypeContainer)m);
        }

        #region Implementation of IEnvironment<Symbol>

        public Maybe<Symbol> Get(string name) {
            if (_variableSpace.GetVariableOrNull(name) is WorkflowVariable wv)
                return wv.ToType(BuiltInTypes.Instance, _modules).ToSymbol(UnknownOrigin.Instance);
            else return Maybe.None;
        }

        public IEnumerable<string> KnownNames() {
            return _variableSpace.Select(v => v.Name);
        }

        #endregion
    }
}
