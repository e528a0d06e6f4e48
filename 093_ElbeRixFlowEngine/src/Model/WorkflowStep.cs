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
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model
{
    public abstract class WorkflowStep : WorkflowPart
    {
        /// <summary>
        /// Builds the runtime instance from the trinket space prepared by
        /// CreateInstanceWithDataFlows; only that method calls it in the code shown.
        /// </summary>
        protected abstract Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext);

        /// <summary>
        /// Returns a list of all out-connections this step has (normally either 0 or 1), but can also return null when it would throw a 'faulted' exception because of being in the wrong state
        /// </summary>
        public abstract IEnumerable<Connection> AllConnections { get; }

        /// <summary>
        /// Disconnects a connection from a step
        /// </summary>
        public abstract void Disconnect(Connection connection);

        /// <summary>
        /// Returns the complete list of names of variables known to be potentially used by this step, or all names of variables in previous scopes that are known to be used inlately a step
        /// </summary>
        public abstract IEnumerable<string> GetNamesOfUsedVariables();

        /// <summary>
        /// Registers with the workflow before anything else and starts in the workflow's default
        /// lane; packing constructors move the step to its stored lane afterwards.
        /// </summary>
        protected WorkflowStep(Workflow workflow, IEnumerable<DataNode> dataSources)
            : base(workflow)
        {
            workflow.RegisterStep(this);
            DataSources = dataSources.ToList();
            this.Lane = workflow.DefaultLane;
        }

        /// <summary>
        /// Same as the other constructor but keeps a given identity and label, as needed when
        /// restoring a stored step.
        /// </summary>
        protected WorkflowStep(Guid identity, string designerLabel, Workflow workflow, IEnumerable<DataNode> dataSources)
            : base(identity, workflow)
        {
            DesignerLabel = designerLabel;
            workflow.RegisterStep(this);
            this.Lane = workflow.DefaultLane;
            DataSources = dataSources.ToList();
        }

        public IReadOnlyCollection<DataNode> DataSources { get; }

        /// <summary>
        /// Gets steps connected to this step via data sources
        /// </summary>
        public IEnumerable<EventStep> EventSteps
        {
            get
            {
                // Follows data sources upstream through each source step's own data sources and
                // keeps only the event steps among the leaf nodes.
                return
                    (from n in DataSources.SelectLeafs(n => n.Step.DataSources)
                     select n.Step).OfType<EventStep>();
            }
        }
        /// <summary>
        /// Every step that points at this one is re-pointed to the replacement first, since Sinks
        /// depends on this step still being in the workflow; the step is then unregistered and its
        /// Workflow cleared, after which it can't be used.
        /// </summary>
        public void Replace(WorkflowStep replacementStep)
        {
            foreach (WorkflowStep c in Sinks.ToArray())
                foreach (Connection connection in c.AllConnections.Where(x => x.Target == this).ToArray())
                    connection.Reconnect(replacementStep);
            this.Workflow.UnregisterStep(this);
            this.Workflow = null;
        }

        /// <summary>
        /// Returns whether or not this step clears the others variables at some point during it's execution (indicating there are some points in the program where you can never go back)
        /// </summary>
        public virtual bool ClearsVariableHistory { get { return false; } }

        /// <summary>
        /// Returns whether or not this step introduces or destroys a scope relevant to it's downstream variables
        /// </summary>
        public virtual bool ScopeChange { get { return false; } }



        /// <summary>
        /// A description solely of either debug or editor purposes (shown in Designer)
        /// </summary>
        public string DebugDescription { get; set; }

        /// <summary>
        /// A display label for this workflow step (shown in designer)
        /// </summary>
        public string DesignerLabel { get; set; }

        /// <summary>
        /// The lane which the step will be displayed in
        /// </summary>
        public Lane Lane { get; set; }

        /// <summary>
        /// Create an instance of this step, given a set of input trinkets (variables + computations) and an execution environment
        /// </summary>
        public async Task<(ResultOrFailure<WorkflowStepInstance, WorkflowFailure> Instance, ITrinketSpace Trinkets)> CreateInstanceWithDataFlows(
            ITrinketSpace input,
            IExecutionContext context,
            CreationType creationType,
            IWalkLogger logger = null)
        {
            // A failed merge is passed through MapResultAsync without creating an instance, so the
            // log then reports a data node failure.
            var merged = await DataNode.Merge( // Merge all data flows from upstream steps data nodes to assemble the input for this instance
                DataSources,
                input,
                context,
                creationType,
                logger);

            WalkLogHandler logHandler = WalkLogHandler.Create(logger);

            var result = await merged.MapResultAsync(async trinkets =>
            {
                // Merged trinkets are chained over the input, so upstream data flows win over
                // input values that share a name.
                var trxSpace = trinkets.Chain(input);

                WorkflowStepInstance result;
                // Push and pop steps get the whole chained space, because they change scopes;
                // every other step sees only the variables it reports as used.
                if (this is Model.PopStep || this is Model.PushStep)
                    result = await CreateInstance(trxSpace, context);
                else
                    result = await CreateInstance(new IntersectingTrinketSpace(trxSpace, GetNamesOfUsedVariables()), context); // Create the actual step instance for ourselves, given our cummulative trinket space
                
                return result;
            });

            logHandler.Log(() =>
            {
                if (!result.IsSuccess)
                    return "Data node failed connected to: " + DesignerLabel?.Replace(Environment.NewLine, " ");

                return "Instance created: " + (!string.IsNullOrEmpty(this.DesignerLabel)
                    ? this.DesignerLabel.Replace(Environment.NewLine, " ")
                    : result.Result is EndStepInstance
                        ? "END STEP"
                        : "Unknown");
            });

            // On a failed merge the caller gets an empty trinket space rather than null.
            return (
                result,
                merged.IsSuccess ? merged.Result : EmptyTrinketSpace.Instance);
        }

        public bool HasConnections => AllConnections.Any();
        public IEnumerable<WorkflowStep> ConnectedSteps => AllConnections.Select(c => c.Target);
        public bool IsConnectedTo(WorkflowStep other) => ConnectedSteps.Contains(other);
        /// <summary>
        /// Throws when no connection leads to the other step, so check IsConnectedTo first.
        /// </summary>
        public Connection GetConnectionTo(WorkflowStep other) => AllConnections.First(c => c.Target == other);
        /// <summary>
        /// Scans every step in the workflow on each call, so the cost grows with workflow size.
        /// </summary>
        public IEnumerable<WorkflowStep> Sinks => Workflow.AllSteps.Where(s => s.IsConnectedTo(this));

        /// <summary>
        /// Return all variables names use in the next step and following steps
        /// Used when invoking workflows in order to not bind too many variables before invoking + binding too many variables in callin workflow when returning
        /// </summary>
        public IEnumerable<string> GetNamesOfUsedVariablesInNextSteps() =>
            new VariableNamesReader().ReadNextStepsVariableNames(this);


        /// <summary>
        /// Returns the <see cref="DebugDescription"/> if not null, otherwise the name of the type + the workflow specific short ID
        /// </summary>
        public override string ToString() => DebugDescription ?? GetType().Name + " " + Identity.ToShortGuid();

        /// <summary>
        /// Walks the subsequent step graph of a workflow and returns every step that can be reached by it.
        /// </summary>
        public IEnumerable<WorkflowStep> AllDownstreamSteps(Func<WorkflowStep, bool> haltFunc)
        {
            // The start step is seeded as visited, so it is never returned even when a cycle leads
            // back to it.
            var visited = new HashSet<WorkflowStep> { this };
            return FindDownstreamSteps(this, visited, haltFunc);
        }

        public IEnumerable<WorkflowStep> AllDownstreamSteps()
        {
            // A halt function that never stops, so the whole reachable graph is walked.
            return AllDownstreamSteps(s => false); // Just a wrapper
        }

        /// <summary>
        /// Depth-first and lazy. A step is yielded before it is marked visited, so a consumer that
        /// stops early leaves later steps unmarked. A halted step is still returned, but nothing
        /// beyond it is.
        /// </summary>
        private static IEnumerable<WorkflowStep> FindDownstreamSteps(WorkflowStep step, HashSet<WorkflowStep> visited, Func<WorkflowStep, bool> haltfFunc)
        {
            foreach (WorkflowStep connectedStep in step.ConnectedSteps)
            {
                if (!visited.Contains(connectedStep))
                {
                    yield return connectedStep;
                    visited.Add(connectedStep);
                    if (!haltfFunc(connectedStep))
                    {
                        foreach (WorkflowStep dStep in FindDownstreamSteps(connectedStep, visited, haltfFunc))
                        {
                            yield return dStep;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only identity, label and lane are stored; Lane must not be null here.
        /// </summary>
        public PackedWorkflowStep PackWorkflowStep(PackingContext packingContext) =>
            new PackedWorkflowStep()
            {
                Identity = Identity.ToString(),
                DesignerLabel = DesignerLabel,
                LaneIdentity = Lane.Identity
            };

        /// <summary>
        /// Packed steps come back with no data sources, and the workflow is taken from the top of
        /// the packing context, so that workflow must already be pushed. A missing lane identity or
        /// an unknown lane throws.
        /// </summary>
        protected WorkflowStep(PackedWorkflowStep packed, PackingContext context) :
            this(Guid.Parse(packed.Identity), packed.DesignerLabel, context.Peek<Workflow>(), Enumerable.Empty<DataNode>())
        {
            Guid laneIdentity = (Guid)packed.LaneIdentity;
            Lane = Workflow.Lanes.First(l => l.Identity == laneIdentity);
        }

        /// <summary>
        /// Unlike the packed form, this restores the data nodes from the container.
        /// </summary>
        protected WorkflowStep(TypeConverters.Containers.WorkflowStepContainer container, PackingContext context) :
            this(container.Identity, container.DesignerLabel, context.Peek<Workflow>(), container.DataNodes)
        {
            Lane = Workflow.Lanes.First(l => l.Identity == container.LaneIdentity);
        }
    }
}
