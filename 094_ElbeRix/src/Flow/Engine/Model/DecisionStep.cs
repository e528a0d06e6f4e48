/*
 * Models a branching workflow step. Each of its outgoing connections carries a rule set, and there
 * is an optional fallback connection. AllConnections yields the ruled connections in list order
 * and then the fallback if it is set. Disconnect removes a connection from whichever of the two
 * places holds it. Packing stores the ruled connections through the packer and the fallback only
 * as its target's identity string. Used variables are gathered from every connection's rule set
 * without duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class DecisionStep : WorkflowStep, ICanBePacked
    {
        Connection fallbackConnection;
        private readonly List<DecisionStepConnection> connections = new List<DecisionStepConnection>();
        public DecisionStep(Workflow workflow)
            : base(workflow)
        {
        }

        public IList<DecisionStepConnection> Connections
        {
            get { return connections; }
        }

        public Connection FallbackConnectionOrNull
        {
            get => fallbackConnection;
            set => fallbackConnection = value;
        }

        public override IEnumerable<Connection> AllConnections
        {
            get
            {
                foreach (var connection in Connections)
                    yield return connection;

                if (FallbackConnectionOrNull != null)
                    yield return FallbackConnectionOrNull;
            }
        }

        public override void Disconnect(Connection connection)
        {
            // The fallback is matched first, by equality. Any other connection is expected to be a
            // DecisionStepConnection in the list.
            if (connection == FallbackConnectionOrNull)
            {
                FallbackConnectionOrNull = null;
            }
            else
            {
                var conn = connection as DecisionStepConnection;
                // The as cast yields null for a connection of another type. In that case, or when
                // the connection is not in the list, Remove returns false and
                // ProgrammerSanityException is raised.
                if (!connections.Remove(conn))
                    throw new ProgrammerSanityException("Non-existent connection");
            }
        }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return new DecisionStepInstance(this);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedDecisionStep
            {
                Connections = Packer.PackMany(connections.Cast<ICanBePacked>(), packingContext),
                FallbackConnection = FallbackConnectionOrNull != null ? FallbackConnectionOrNull.Target.Identity.ToString() : null
            };

            return packed.WithParent(PackWorkflowStep(packingContext));
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            var names = new List<string>();
            foreach (var connection in Connections)
                names.AddRange(connection.RuleSet.GetNamesOfUsedVariables());

            // Distinct reports a name only once even when several rule sets use it. For example, x
            // appearing in two rules yields one x.
            return names.Distinct();
        }
    }
}
