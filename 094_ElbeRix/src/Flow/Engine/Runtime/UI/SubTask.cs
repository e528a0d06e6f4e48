using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Runtime; // ISubTask
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// <para>Defines a <i><see href="http://en.wikipedia.org/wiki/Plain_Old_Data_Structure">Plain Old Data Structure</see></i>
    /// that models a subtask-sticker to be displayed on the screen.</para>
    /// <para>The subtask-concept can handle both inline subtasks which are tied to controls within the
    /// calling plan and standalone subtasks with their own complete UI separated from the
    /// calling workflow via a plan break.</para>
    /// </summary>
    [Serializable]
    [Obsolete]
    public abstract class SubTask : ISubTask
    {
        /// <summary>
        /// Assigned a fresh Guid at construction and carried through packing, so a restored subtask
        /// keeps its identity.
        /// </summary>
        private readonly Guid identity;
        private readonly VariableMappingCollection startVariableMappings;
        /// <summary>
        /// Lists every execution this subtask started; completion events are matched against it, so
        /// it must survive packing.
        /// </summary>
        private readonly List<Guid> startedExecutionIds = new List<Guid>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SubTask"/> class.
        /// </summary>
        public SubTask(
            string text,
            string iconString,
            Guid workflowVersion,
            VariableMappingCollection startVariableMappings)
        {
            Text = text;
            identity = Guid.NewGuid();
            WorkflowVersion = workflowVersion;
            IconString = iconString;
            this.startVariableMappings = startVariableMappings;
        }

        /// <summary>
        /// Gets the version Id of the subtask's workflow.
        /// </summary>
        public Guid WorkflowVersion { get; private set; }

        /// <summary>
        /// Gets the text of the subtask itself as displayed on the main screen.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the name of the subtask's icon as known to Flow.
        /// </summary>
        public string IconString { get; private set; }

        /// <summary>
        /// Gets the <see cref="VariableMappingCollection"/> instance controlling all inputs of the subtask.
        /// </summary>
        protected VariableMappingCollection StartVariableMappings
        {
            get { return startVariableMappings; }
        }

        /// <summary>
        /// Gets whether the subtask has been completed.
        /// </summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// Gets an identity token uniquely identifying this subtask instance.
        /// </summary>
        public Guid Identity
        {
            get { return identity; }
        }

        /// <summary>
        /// Instantiates a new <see cref="UserWorkflowExecution"/> that will complete this subtask.
        /// </summary>
        public UserWorkflowExecution StartNew(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator,
            ITrinketSpace trinketSpace)
        {
            // The workflow must have exactly one entry point, and it must be a user entry point;
            // Single and the cast throw otherwise.
            var subTaskWorkflow = workflowSupplier.SupplyWorkflow(WorkflowVersion);
            // Inputs are mapped from the caller's trinkets at start time, so later changes in the
            // caller do not reach an execution already started.
            var initialVariables = startVariableMappings.ToTrinketDictionary(trinketSpace);

            var execution = new UserWorkflowExecution(
                (UserEntryPoint) subTaskWorkflow.EntryPoints.Single(), contextCreator, 
                initialVariables, null, workflowSupplier);
            // Recorded before the execution is returned, so its finish event can be matched back
            // to this subtask.
            startedExecutionIds.Add(execution.Identity);

            return execution;
        }

		/// <summary>
		/// Finish events for executions this subtask did not start are ignored.
		/// </summary>
		internal void HandleChildExecutionFinishedIfStartedByMe(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
		{
			if (IsMyExecutionIdentity(executionIdentity))
				ChildExecutionFinished(executionIdentity, resultOrNull, reversible);
		}

		/// <summary>
		/// Subclasses may widen matching; by default only executions started through StartNew
		/// count.
		/// </summary>
		protected virtual bool IsMyExecutionIdentity(Guid executionIdentity)
		{
			return startedExecutionIds.Contains(executionIdentity);
		}

		protected abstract void ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible);

        /// <summary>
        /// Creates a <see cref="PackingContainer"/> instance holding the state of this subtask.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSubTask
            {
                WorkflowVersion = WorkflowVersion,
                IconString = IconString,
                Identity = Identity,
                Text = Text,
                StartedExecuctionIdentities = startedExecutionIds,
                StartVariableMappings = startVariableMappings.Cast<ICanBePacked>().PackMany(packingContext)
            };
        }

        /// <summary>
        /// Unpacks a packed instance, restoring its state.
        /// </summary>
        public SubTask(PackedSubTask packed, PackingContext packingContext)
        {
            WorkflowVersion = packed.WorkflowVersion;
            IconString = packed.IconString;
            identity = packed.Identity;
            Text = packed.Text;
            startVariableMappings =
                new VariableMappingCollection { packed.StartVariableMappings.UnpackMany<VariableMapping>(packingContext) };
            // Older packed data may lack the identities list; then the subtask starts with none
            // recorded.
            packed.StartedExecuctionIdentities.IfExists(
                l => startedExecutionIds.AddRange(l));
        }
    }
}
