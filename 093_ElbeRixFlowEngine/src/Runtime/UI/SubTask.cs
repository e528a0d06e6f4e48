/*
 * Serves as the abstract base for a task that starts child executions of one fixed workflow
 * version and records the identity of each execution it starts. StartNew resolves the workflow,
 * turns the start variable mappings into trinkets, creates the execution and then stores its
 * identity. Finish notifications reach the subclass's ChildExecutionFinished only when
 * IsMyExecutionIdentity matches one of those recorded identities. Identity, the mappings and the
 * started identities survive packing and both restore constructors, so a restored task still
 * recognises executions started before it was packed.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class SubTask : ISubTask
    {
        public SubTask(string text, string iconString, Guid workflowVersion, VariableMappingCollection startVariableMappings)
        {
            Text = text;
            // A new Guid is drawn only here; the restore constructors copy the stored one, so
            // identity stays stable across pack and restore.
            Identity = Guid.NewGuid();
            WorkflowVersion = workflowVersion;
            IconString = iconString;
            this.startVariableMappings = startVariableMappings;
        }

        /// <summary>
        /// The base version does nothing; SubTaskListItem calls this once for each positional pair
        /// of old and new tasks, so subclasses override it to carry state forward.
        /// </summary>
        public virtual Task MergeFrom(SubTask predecessor)
        {
            return Task.CompletedTask;
            
        }

        public Guid Identity { get; }
        public Guid WorkflowVersion { get; }
        public string Text { get; }
        public string IconString { get; }
        public bool IsComplete { get; private set; }

        private readonly VariableMappingCollection startVariableMappings;
        /// <summary>
        /// Appended by StartNew and filled by the restore constructors; it is the only source that
        /// IsMyExecutionIdentity checks by default.
        /// </summary>
        protected List<Guid> startedExecutionIds = new List<Guid>();

        public VariableMappingCollection StartVariableMappings => startVariableMappings;

        public IEnumerable<Guid> StartedExecutionIds => startedExecutionIds;

        public async Task<UserWorkflowExecution> StartNew(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator, ITrinketSpace trinketSpace)
        {
            var subWorkflow = await workflowSupplier.SupplyWorkflowAsync(WorkflowVersion);

            var variables = await startVariableMappings.ToTrinketDictionaryAsync(trinketSpace);

            // Single throws if the workflow has zero or several entry points, and the cast throws
            // if that entry point is not a UserEntryPoint.
            var entrypoint = (UserEntryPoint)subWorkflow.EntryPoints.Single();
            var execution = await UserWorkflowExecution.Create(entrypoint, contextCreator, null, workflowSupplier, default, variables);

            // The identity is recorded only after Create succeeds, so a failed creation leaves no
            // identity that later notifications could match.
            startedExecutionIds.Add(execution.Identity);

            return execution;
        }

        
        /// <summary>
        /// Notifications for executions that this task did not start are ignored silently, so
        /// callers can broadcast a finish event to every subtask.
        /// </summary>
        public async Task HandleChildExecutionFinishedIfStartedByMe(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            if (IsMyExecutionIdentity(executionIdentity))
            {
                await ChildExecutionFinished(executionIdentity, resultOrNull, reversible);
            }
        }

        public bool HasStartedExecution(Guid executionIdentity)
        {
            return IsMyExecutionIdentity(executionIdentity);
        }

        protected abstract Task ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible);

        /// <summary>
        /// Virtual so that a subclass can change which executions count as its own;
        /// HasStartedExecution and the finish filter both use it.
        /// </summary>
        protected virtual bool IsMyExecutionIdentity(Guid executionIdentity)
        {
            return startedExecutionIds.Contains(executionIdentity);
        }

        
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSubTask()
            {
                WorkflowVersion = WorkflowVersion,
                IconString = IconString,
                Identity = Identity,
                Text = Text,
                StartedExecuctionIdentities = startedExecutionIds,
                StartVariableMappings = startVariableMappings.Cast<ICanBePacked>().PackMany(packingContext)
            };
        }

        public SubTask(PackedSubTask packed, PackingContext packingContext)
        {
            WorkflowVersion = packed.WorkflowVersion;
            IconString = packed.IconString;
            Identity = packed.Identity;
            Text = packed.Text;
            // The collection initializer hands the whole unpacked sequence to the collection's Add
            // in a single call.
            startVariableMappings = new VariableMappingCollection
            {
                packed.StartVariableMappings.UnpackMany<VariableMapping>(packingContext)
            };

            // The field initializer has already created the list, so the restored identities are
            // appended to an empty list.
            packed.StartedExecuctionIdentities.IfExists(l => startedExecutionIds.AddRange(l));
        }

        protected SubTask(SubTaskContainer container, PackingContext context)
        {
            WorkflowVersion = container.WorkflowVersion;
            IconString = container.IconString;
            Identity = container.Identity;
            Text = container.Text;
            // The container already holds a built mapping collection, so it is used as is without
            // unpacking.
            startVariableMappings = container.StartVariableMappings;
            startedExecutionIds.AddRange(container.StartedExecutionIdentities);
        }
    }
}
