/*
 * Models a step that fans out into any number of spawn connections plus at most one continuation
 * connection. The two kinds are kept in separate fields, and AllConnections, Disconnect and Pack
 * each read both, so they stay consistent whichever kind changes. CreateInstance hands the step to
 * a SplitStepInstance.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Model.Packed;

namespace ElbeRix.Flow.Engine.Model
{
    public class SplitStep : WorkflowStep, ICanBePacked
    {
        private Connection continuationConnection;
        private readonly List<Connection> spawnConnections = new List<Connection>();

        public SplitStep(Workflow workflow)
            : base(workflow)
        {
        }

        public Connection ContinuationConnectionOrNull
        {
            get { return continuationConnection; }
            set { continuationConnection = value; }
        }

        /// <summary>
        /// Returns the backing list itself, so callers add or remove spawn connections directly on
        /// this step.
        /// </summary>
        public IList<Connection> SpawnConnections
        {
            get { return spawnConnections; }
        }

        public override IEnumerable<Connection> AllConnections
        {
            get
            {
                // Spawn connections come first, in list order, and the continuation is yielded
                // last, only when one is set.
                foreach (var connection in SpawnConnections)
                    yield return connection;

                if (ContinuationConnectionOrNull != null)
                    yield return ContinuationConnectionOrNull;
            }
        }

        public override void Disconnect(Connection connection)
        {
            // The continuation is checked before the spawn list, and a connection found in neither
            // raises ProgrammerSanityException.
            if (connection == ContinuationConnectionOrNull)
                ContinuationConnectionOrNull = null;
            else if (!spawnConnections.Remove(connection))
                throw new ProgrammerSanityException("Non-existent connection");
        }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return new SplitStepInstance(this);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSplitStep
            {
                SpawnConnections = SpawnConnections.Select(c => c.Target.Identity).ToList(),
                ContinuationConnection = (ContinuationConnectionOrNull == null) ? "" : ContinuationConnectionOrNull.Target.Identity.ToString()
            }.WithParent(PackWorkflowStep(packingContext));
        }
    }
}
