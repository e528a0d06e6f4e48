/*
 * Models a branching step that keeps an ordered list of rule-guarded connections plus an optional
 * fallback connection. The fallback lives outside that list, so enumeration, disconnection and
 * packing each handle it separately. AllConnections lists the rule connections first and the
 * fallback last. Both restoring constructors run the base constructor at once but queue the work
 * that rebuilds connections on the packing context. That queued work finds target steps through
 * the workflow on the context, so connections exist only after the context has run it. At run time
 * the step only creates a DecisionStepInstance wrapping itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class DecisionStep : WorkflowStep, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// The connection list is exposed through Connections as a live IList, so the fluent
        /// builder and other callers add to it in place, and its order is the order AllConnections
        /// yields.
        /// </summary>
        private readonly List<DecisionStepConnection> connections = new List<DecisionStepConnection>();

        public DecisionStep(Workflow workflow, IEnumerable<DataNode> dataSources) : base(workflow, dataSources)
        {
        }

        public IList<DecisionStepConnection> Connections => this.connections;

        /// <summary>
        /// The default connection to be used when other connections evaluate false.
        /// </summary>
        public Connection FallbackConnectionOrNull { get; set; }

        /// <summary>
        /// This is a lazy iterator, so it reflects the state at enumeration time. For example, two
        /// rule connections and a set fallback yield three items, with the fallback third.
        /// </summary>
        public override IEnumerable<Connection> AllConnections
        {
            get
            {
                foreach (DecisionStepConnection connection in this.Connections)
                {
                    yield return connection;
                }

                if (this.FallbackConnectionOrNull != null)
                {
                    yield return this.FallbackConnectionOrNull;
                }
            }
        }

        /// <summary>
        /// The fallback is tested first. Any other connection is cast with as, so a connection of a
        /// foreign type becomes null, Remove finds nothing, and the exception is thrown.
        /// </summary>
        public override void Disconnect(Connection connection)
        {
            if (connection == this.FallbackConnectionOrNull)
            {
                this.FallbackConnectionOrNull = null;
                return;
            }

            if (!this.connections.Remove(connection as DecisionStepConnection))
            {
                throw new ProgrammerSanityException("Non-existent connection");
            }
        }

        /// <summary>
        /// The instance takes nothing from the trinket space or the execution context; it only
        /// wraps this step.
        /// </summary>
        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new DecisionStepInstance(this));
        }

        /// <summary>
        /// The fallback is packed only as its target step's identity string, whereas each rule
        /// connection packs itself. The base step data is attached as the parent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedDecisionStep
            {
                Connections = Packer.PackMany(this.connections.Cast<ICanBePacked>(), packingContext),
                FallbackConnection = this.FallbackConnectionOrNull != null
                    ? (PackedString)this.FallbackConnectionOrNull.Target.Identity.ToString()
                    : null
            }.WithParent(this.PackWorkflowStep(packingContext));
        }

        public DecisionStep(PackedDecisionStep packed, PackingContext context) : base(packed.Parent, context)
        {
            // The fallback is assigned before the rule connections are appended. Guid.Parse throws
            // FormatException if a stored identity is malformed.
            context.Queue(() =>
            {
                var workflow = context.Peek<Workflow>();
                if (packed.FallbackConnection != null)
                {
                    this.FallbackConnectionOrNull = new Connection(workflow.FindWorkflowStep(Guid.Parse(packed.FallbackConnection)));
                }

                this.connections.AddRange(Unpacker.UnpackMany<DecisionStepConnection, Workflow>(packed.Connections, context, workflow));
            });
        }

        public DecisionStep(TypeConverters.Containers.DecisionStepContainer container, PackingContext context) : base(container.Parent, context)
        {
            context.Queue(() =>
            {
                var workflow = context.Peek<Workflow>();
                if (container.FallbackConnection != null)
                {
                    this.FallbackConnectionOrNull = new Connection(workflow.FindWorkflowStep(Guid.Parse(container.FallbackConnection)));
                }

                // Each container entry's key is a target step identity, and its value is the
                // expression used to build that connection's RuleSet.
                this.connections.AddRange(container.Connections.Select(k =>
                    new DecisionStepConnection(new Rule.RuleSet(k.Value), workflow.FindWorkflowStep(Guid.Parse(k.Key)))));
            });
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Names from all rule sets are merged and deduplicated. The fallback has no rule set,
            // so it adds nothing, and an empty list gives an empty sequence.
            return this.connections?.SelectMany(c => c.RuleSet.GetNamesOfUsedVariables())?.Distinct() ?? Enumerable.Empty<string>();
        }
    }
}
