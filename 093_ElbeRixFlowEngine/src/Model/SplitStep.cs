/*
 * A split step fans out into any number of spawned target steps, plus an optional continuation
 * step, and has no data sources of its own. AllConnections lists its connections, Disconnect
 * removes one, and Pack turns them into target step identities. The two restoring constructors
 * turn those identities back into steps inside an action queued on the packing context. Each
 * CreateInstance call returns a new SplitStepInstance for this step.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model
{
    public class SplitStep : WorkflowStep, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Spawn connections are kept in this private list but exposed as a mutable IList through
        /// SpawnConnections, so callers can add or remove connections directly.
        /// </summary>
        private readonly List<Connection> spawnConnections = new List<Connection>();

        public SplitStep(Workflow workflow) : base(workflow, Enumerable.Empty<DataNode>())
        {
        }

        public Connection? ContinuationConnectionOrNull { get; set; }

        public IList<Connection> SpawnConnections => spawnConnections;

        /// <summary>
        /// Spawn connections are yielded first, in list order. The continuation, when set, always
        /// comes last.
        /// </summary>
        public override IEnumerable<Connection> AllConnections
        {
            get
            {
                foreach (var connection in SpawnConnections)
                    yield return connection;
                if (ContinuationConnectionOrNull != null)
                    yield return ContinuationConnectionOrNull;
            }
        }

        public override void Disconnect(Connection connection)
        {
            // The continuation is checked before the spawn list, and clearing it returns early. A
            // connection that is neither the continuation nor in the spawn list throws.
            // List.Remove drops only the first matching entry.
            if (connection == ContinuationConnectionOrNull)
            {
                ContinuationConnectionOrNull = null;
                return;
            }
            if (!spawnConnections.Remove(connection))
                throw new ProgrammerSanityException("Non-existent connection");
        }

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets,
            IExecutionContext runtimeContext) =>
            Task.FromResult<WorkflowStepInstance>(new SplitStepInstance(this));

        public override IEnumerable<string> GetNamesOfUsedVariables() => Enumerable.Empty<string>();

        /// <summary>
        /// Each spawn connection is stored as its target's identity. A missing continuation is
        /// stored as an empty string, which the restoring constructors read back as no
        /// continuation.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) =>
            new Packed.PackedSplitStep
            {
                SpawnConnections = SpawnConnections.Select(c => c.Target.Identity).ToList(),
                ContinuationConnection = ContinuationConnectionOrNull != null
                    ? ContinuationConnectionOrNull.Target.Identity.ToString()
                    : ""
            }.WithParent(PackWorkflowStep(packingContext));

        public SplitStep(Packed.PackedSplitStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Turning identities into steps is queued on the packing context rather than done in
            // the constructor, so the FindWorkflowStep lookups run only when the queued action
            // runs.
            packingContext.Queue(() =>
            {
                // Select is lazy, so FindWorkflowStep runs while AddRange enumerates, once for
                // each stored identity.
                var steps = packed.SpawnConnections.Thing.Select(id => Workflow.FindWorkflowStep(id));
                spawnConnections.AddRange(steps.Select(s => new Connection(s)));
                if (!string.IsNullOrEmpty(packed.ContinuationConnection))
                    ContinuationConnectionOrNull = new Connection(
                        Workflow.FindWorkflowStep(Guid.Parse(packed.ContinuationConnection)));
            });
        }

        public SplitStep(SplitStepContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            context.Queue(() =>
            {
                // Same rebuild as the packed constructor, except the container's SpawnConnections
                // are read directly instead of through Thing.
                var steps = container.SpawnConnections.Select(id => Workflow.FindWorkflowStep(id));
                spawnConnections.AddRange(steps.Select(s => new Connection(s)));
                if (!string.IsNullOrEmpty(container.ContinuationConnection))
                    ContinuationConnectionOrNull = new Connection(
                        Workflow.FindWorkflowStep(Guid.Parse(container.ContinuationConnection)));
            });
        }
    }
}
