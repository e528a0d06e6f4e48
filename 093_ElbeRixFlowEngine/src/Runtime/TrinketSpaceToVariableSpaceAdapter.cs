using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime {
    /// <summary>
    /// Presents a trinket space as a variable space. Each variable is built from its trinket on
    /// every call and is never cached, so enumerating twice converts twice.
    /// </summary>
    public class TrinketSpaceToVariableSpaceAdapter : IVariableSpace {
        private readonly ITrinketSpace trinketSpace;

        public TrinketSpaceToVariableSpaceAdapter(ITrinketSpace trinketSpace) {
            this.trinketSpace = trinketSpace;
        }
        public bool ContainsVariable(string variableName) {
            return trinketSpace.Contains(variableName);
        }

        public IEnumerator<WorkflowVariable> GetEnumerator() {
            return ToVariables().GetEnumerator();
        }

        public WorkflowVariable GetVariable(string variableName) {
            var trinket = trinketSpace.Read(variableName);
            return trinket.ToVariable(variableName);
        }

        /// <summary>
        /// The name is looked up twice, once to check that it exists and once to read it, which
        /// keeps Read away from missing names.
        /// </summary>
        public WorkflowVariable GetVariableOrNull(string variableName) {
            if (!ContainsVariable(variableName))
                return null;
            return GetVariable(variableName);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return ToVariables().GetEnumerator();
        }

        private IEnumerable<WorkflowVariable> ToVariables() {
            var trinkets = trinketSpace.ToNamedTrinkets();
            return from nt in trinkets
                   let v = nt.Trinket.ToVariable(nt.Name)
                   select v;
        }
    }
}
