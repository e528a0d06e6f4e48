/*
 * Base types for the steps of a workflow graph: each part carries a Guid identity and its owning
 * workflow, and each step registers itself with that workflow on construction and starts in its
 * default lane. Subclasses supply the outgoing connections, while incoming links (Sinks) are found
 * by scanning every step of the workflow. Remove and Replace detach a step from those incoming
 * links and from the workflow, after which Workflow is null and Sinks can no longer be evaluated.
 * SingleConnectionStep narrows the outgoing side to at most one connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public abstract class WorkflowPart
    {
        public Guid Identity { get; protected set; }
        public Workflow Workflow { get; protected set; }

        protected WorkflowPart(Workflow workflow) : this(Guid.NewGuid(), workflow)
        {
        }

        protected WorkflowPart(Guid identity, Workflow workflow)
        {
            Identity = identity;
            Workflow = workflow;
        }
    }

    public abstract class WorkflowStep : WorkflowPart
    {
        /// <summary>
        /// Registration happens here, so subclasses do not register themselves.
        /// </summary>
        protected WorkflowStep(Workflow workflow) : base(workflow)
        {
            workflow.RegisterStep(this);
            Lane = workflow.DefaultLane;
        }

        protected WorkflowStep(Guid identity, string designerLabel, Workflow workflow)
                : base(identity, workflow)
        {
            DesignerLabel = designerLabel;
            workflow.RegisterStep(this);
            Lane = workflow.DefaultLane;
        }

        public abstract WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext);
        public abstract IEnumerable<Connection> AllConnections { get; }
        public abstract void Disconnect(Connection connection);
        public abstract IEnumerable<string> GetNamesOfUsedVariables();

        public void Remove()
        {
            // Sinks is a lazy query that checks connections, so it is copied first; each sink then
            // drops every connection it has to this step.
            Sinks.ToArray().ForEach(s => s.Disconnect(this));
            Workflow.UnregisterStep(this);
            Workflow = null;
        }

        public void Replace(WorkflowStep replacementStep)
        {
            // Copying before reconnecting means a sink that has several connections to this step
            // gets each of them moved to the replacement.
            foreach (var sink in Sinks.ToArray())
                foreach (var connection in sink.AllConnections.Where(c => c.Target == this).ToArray())
                    connection.Reconnect(replacementStep);
            Workflow.UnregisterStep(this);
            Workflow = null;
        }

        /// <summary>
        /// Default is false; subclasses override it.
        /// </summary>
        public virtual bool ClearsVariableHistory
        {
            get
            {
                return false;
            }
        }

        public virtual bool ScopeChange
        {
            get
            {
                return false;
            }
        }

        public string DebugDescription { get; set; }
        public string DesignerLabel { get; set; }

        public Lane Lane { get; set; }

        public void Disconnect(WorkflowStep connectedStep)
        {
            // Removes one connection per pass and queries again, so duplicate connections to the
            // same step are all removed.
            while (IsConnectedTo(connectedStep))
                Disconnect(AllConnections.First(c => c.Target == connectedStep));
        }

        public bool HasConnections
        {
            get
            {
                return AllConnections.Any();
            }
        }

        public IEnumerable<WorkflowStep> ConnectedSteps
        {
            get
            {
                return AllConnections.Select(c => c.Target);
            }
        }

        public bool IsConnectedTo(WorkflowStep other)
        {
            return ConnectedSteps.Contains(other);
        }

        public Connection GetConnectionTo(WorkflowStep other)
        {
            // Throws InvalidOperationException when no connection targets the given step.
            return AllConnections.First(c => c.Target == other);
        }

        public IEnumerable<WorkflowStep> Sinks
        {
            get
            {
                // This scans all steps, so the cost grows with the size of the workflow.
                return Workflow.AllSteps.Where(s => s.IsConnectedTo(this));
            }
        }

        public IEnumerable<string> GetNamesOfUsedVariablesInNextSteps()
        {
            var result = new VariableNamesReader().ReadNextStepsVariableNames(this);
            return result;
        }

        public override string ToString()
        {
            // The ?? applies to the whole concatenation, so with no DebugDescription the result is
            // the type name, a space and the short form of Identity.
            return DebugDescription ?? GetType().Name + " " + Identity.ToShortGuid();
        }

        public IEnumerable<WorkflowStep> AllDownstreamSteps(Func<WorkflowStep, bool> haltFunc)
        {
            var visited = new HashSet<WorkflowStep>();
            // Starting with this step already visited keeps it out of the results when a cycle
            // leads back to it.
            visited.Add(this);

            return FindDownstreamSteps(this, visited, haltFunc);
        }

        public IEnumerable<WorkflowStep> AllDownstreamSteps()
        {
            return AllDownstreamSteps(s => false);
        }

        private static IEnumerable<WorkflowStep> FindDownstreamSteps(WorkflowStep step,
            HashSet<WorkflowStep> visited, Func<WorkflowStep, bool> haltfFunc)
        {
            foreach (var connectedStep in step.ConnectedSteps)
            {
                // A step reachable by several paths is yielded only once, at the first path found
                // in depth-first order.
                if (visited.Contains(connectedStep)) continue;
                yield return connectedStep;
                visited.Add(connectedStep);
                // A halted step is still yielded, but the search does not go past it.
                if (haltfFunc(connectedStep)) continue;
                foreach (var downstreamStep in FindDownstreamSteps(connectedStep, visited, haltfFunc))
                    yield return downstreamStep;
            }
        }


        public PackedWorkflowStep PackWorkflowStep(PackingContext packingContext)
        {
            // Lane must be set, since its identity is read here.
            return new PackedWorkflowStep()
            {
                Identity = Identity.ToString(),
                DesignerLabel = DesignerLabel,
                LaneIdentity = Lane.Identity
            };
        }

        protected WorkflowStep(PackedWorkflowStep packed, PackingContext context)
            : this(ParseAssistant.ParseGuid((string)packed.Identity), (string)packed.DesignerLabel, context.Peek<Workflow>())
        {
            var laneIdentity = (Guid)packed.LaneIdentity;
            // Throws if the workflow has no lane with the packed identity, so lanes must be
            // restored before steps.
            Lane = Workflow.Lanes.First(l => l.Identity == laneIdentity);
        }
    }

    public abstract class SingleConnectionStep : WorkflowStep
    {
        public Connection Connection { get; set; }

        protected SingleConnectionStep(Workflow workflow) : base(workflow)
        {
        }

        public override IEnumerable<Connection> AllConnections
        {
            get
            {
                // Yields nothing when unconnected, so HasConnections is then false.
                if (Connection != null)
                    yield return Connection;
            }
        }

        public override void Disconnect(Connection connection)
        {
            // Only the current connection is accepted; any other connection throws.
            if (connection == Connection)
                Connection = null;
            else
                throw new ProgrammerSanityException("Unknown connection");
        }

        protected PackedSingleConnectionStep PackSingleConnectionStep(PackingContext context)
        {
            return new PackedSingleConnectionStep()
                {
                    Connection = Connection != null ? Connection.Target.Identity.ToString() : null
                }
                .WithParent(PackWorkflowStep(context));
        }
    }
}
