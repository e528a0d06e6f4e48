/*
 * Presents an asynchronous trinket store as the synchronous variable space the engine model
 * expects. Each read blocks until the trinket is read and converted into a variable named after
 * its key. Nothing is cached, so repeated reads repeat the work.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime {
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
            // The variable space is read synchronously, so the asynchronous reads are waited for.
            return BlockableTask.Run(async () => await (await trinketSpace.Read(variableName)).ToVariable(variableName)).GetAwaiter().GetResult();
        }

        public WorkflowVariable GetVariableOrNull(string variableName) {
            // The existence check makes a missing name return null instead of reaching Read.
            if (!ContainsVariable(variableName))
                return null;
            return GetVariable(variableName);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return ToVariables().GetEnumerator();
        }

        private IEnumerable<WorkflowVariable> ToVariables() {
            var trinkets = BlockableTask.Run(async () => await trinketSpace.ToNamedTrinkets()).GetAwaiter().GetResult();
            // The trinket list is fetched eagerly, but each conversion runs lazily while the
            // result is enumerated, blocking once per item.
            return from nt in trinkets
                   let v = BlockableTask.Run(async () => await nt.Trinket.ToVariable(nt.Name)).GetAwaiter().GetResult()
                   select v;
        }
    }
}
