/*
 * Snapshot of a workflow execution at a handover, holding its identities, variables, public
 * properties, step trail, pegged user, roles and parallel execution stack. It packs into a
 * storable form and is rebuilt from that form, and it can resume as a user or a machine execution.
 * Several getters read the trail: the workflow comes from the first step, the handover from the
 * last, and the start time from the first entry point. The trail must therefore be non-empty and
 * contain those steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Machine;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime
{
	public class DeliverableWorkflowExecution : ICanBePacked
	{
		private readonly ITrinketSpace trinkets;
		private readonly ITrinketSpace publicProperties;
		private readonly WorkflowStepInstance[] trail;
		private readonly Guid executionIdentity;
        private readonly Guid workflowIdentity;
        private readonly Guid workflowVersion;
		private readonly Guid processIdentity;
		private readonly Guid handoverIdentity;
		/// <summary>
		/// Null when there is no earlier handover; it is packed as a string and restored only when
		/// that string is non-empty.
		/// </summary>
		private readonly Guid? previousHandoverIdentity;
		private readonly string peggedUser;
		private readonly ParallelExecutionStack parallelExecutionStack;
		private readonly string[] roles;

		/// <summary>
		/// Copies the trail and roles into arrays, so later changes to the passed sequences do not
		/// reach this snapshot; the trinket spaces and the stack are kept by reference.
		/// </summary>
		public DeliverableWorkflowExecution(Guid handoverIdentity, Guid? previousHandoverIdentity, Guid executionIdentity, Guid processIdentity, Guid workflowVersion, Guid workflowIdentity, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail, string peggedUser, IEnumerable<string> roles, ParallelExecutionStack parallelExecutionStack, ITrinketSpace publicProperties)
		{
			this.trail = trail.ToArray();
			this.trinkets = trinkets;
			this.handoverIdentity = handoverIdentity;
			this.previousHandoverIdentity = previousHandoverIdentity;
			this.executionIdentity = executionIdentity;
			this.workflowIdentity = workflowIdentity;
			this.processIdentity = processIdentity;
			this.workflowVersion = workflowVersion;
			this.peggedUser = peggedUser;
			this.parallelExecutionStack = parallelExecutionStack;
			this.publicProperties = publicProperties;
			this.roles = roles.ToArray();
		}

		/// <summary>
		/// Passes the context creator on unchanged, unlike the machine path, which creates the
		/// execution context here.
		/// </summary>
		public UserWorkflowExecution ContinueUserExecution(ICanCreateExecutionContexts contextCreator, IWorkflowSupplier workflowSupplier)
		{
			return new UserWorkflowExecution(this, contextCreator, workflowSupplier);
		}

		public MachineWorkflowExecution ContinueMachineExecution(ICanCreateExecutionContexts contextCreator, IWorkflowSupplier workflowSupplier, IExecutionNeighborhood neighborhood)
		{
			// Builds the machine's execution context from this snapshot's version, execution and
			// process identities.
			return new MachineWorkflowExecution(this, contextCreator.CreateExecutionContext(WorkflowVersion, ExecutionIdentity, ProcessIdentity, workflowSupplier), neighborhood);
		}

		public Guid WorkflowVersion
		{
			get { return workflowVersion; }
		}
        
        public Guid WorkflowIdentity
        {
            get { return workflowIdentity; }
        }

		public Guid ExecutionIdentity
		{
			get { return executionIdentity; }
		}

		/// <summary>
		/// Retrieves the processidentity of the execution.
		/// Will return an empty guid if the process has not been started yet.
		/// </summary>
		public Guid ProcessIdentity
		{
			get { return processIdentity; }
		}

		public Guid HandoverIdentity
		{
			get { return handoverIdentity; }
		}

		/// <summary>
		/// Identity of the current parallel level when the stack reports any level, otherwise null.
		/// </summary>
		public Guid? ExecutionGroupkey
		{
			get
			{
				return ParallelExecutionStack.Any
					? ParallelExecutionStack.CurrentLevelIdentity
					: null;
			}
		}

		public Guid? PreviousHandoverIdentityOrNull
		{
			get { return previousHandoverIdentity; }
		}

		public IEnumerable<WorkflowStepInstance> Trail
		{
			get { return trail; }
		}

		/// <summary>
		/// The trinketspace containing the variables and mappings of the execution.
		/// </summary>
		public ITrinketSpace Trinkets
		{
			get { return trinkets; }
		}

		public ITrinketSpace PublicProperties
		{
			get { return publicProperties; }
		}

		public string PeggedUser
		{
			get { return peggedUser; }
		}

		public SharedMultilanguageString Title { get; set; }

		/// <summary>
		/// Reads the last step of the trail; Last throws on an empty trail.
		/// </summary>
		public HandoverStepInstance HandoverStepInstance
		{
			get { return Trail.Last().AsHandover(); }
		}

		public IEnumerable<string> Roles
		{
			get { return roles; }
		}

		public ParallelExecutionStack ParallelExecutionStack
		{
			get { return parallelExecutionStack; }
		}

		public Workflow Workflow
		{
			get
			{
				// First throws when the trail is empty.
				return Trail.First().Step.Workflow;
			}
		}

		public SharedMultilanguageString GetMultilanguageTaskName()
		{
            // Resolves the handover step's task name against this execution's variables, not its
            // public properties.
            return HandoverStepInstance.HandoverStep.TaskName.ToResolvedMultiLanguageString(trinkets);
        }

		public SharedMultilanguageString GetMultilanguagePushNotificationText()
		{
			return HandoverStepInstance.HandoverStep.GroupPushNotification.ToResolvedMultiLanguageString(trinkets);
		}

		/// <summary>
		/// Start time is the timestamp of the first entry point in the trail; First throws if the
		/// trail has none.
		/// </summary>
		public DateTime FindStartTime()
		{
			return Trail.OfType<EntryPointInstance>().First().Timestamp;
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			// Names are captured once, so the keys and the values read for them are packed in the
			// same order.
			var trinketNames = Trinkets.Names.ToArray();
			var publicPropertyNames = PublicProperties.Names.ToArray();
			return new PackedDeliverableWorkflowExecution
			{
				PeggedUser = PeggedUser,
				ExecutionIdentity = ExecutionIdentity,
				ProcessIdentity = ProcessIdentity,
				WorkflowVersion = WorkflowVersion,
                WorkflowIdentity = WorkflowIdentity,
				HandoverIdentity = HandoverIdentity,
				ParallelExecutionStack = Packer.Pack(this.ParallelExecutionStack, packingContext),
				PreviousHandoverIdentity = PreviousHandoverIdentityOrNull.HasValue ? (PackedString)PreviousHandoverIdentityOrNull.Value : null,
				Trail = Packer.PackMany(Trail.Cast<ICanBePacked>(), packingContext),
				Trinkets = Packer.PackDictionary(trinketNames, trinketNames.Select(n => Trinkets.Read(n)).Cast<ICanBePacked>(), packingContext),
				PublicProperties = Packer.PackDictionary(publicPropertyNames, publicPropertyNames.Select(n => PublicProperties.Read(n)).Cast<ICanBePacked>(), packingContext),
				Title = Title == null ? Packer.Pack(LocalizedTemplateString.Empty, packingContext) : Packer.Pack(Title.ToLocalizedTemplateString(), packingContext),
				Roles = Roles.ToList(),
			};
		}

		/// <summary>
		/// The packing context must already supply an IWorkflowSupplier, because the workflow for
		/// the stored version is needed to unpack the trail.
		/// </summary>
		public DeliverableWorkflowExecution(PackedDeliverableWorkflowExecution packed, PackingContext packingContext)
		{
			executionIdentity = ParseAssistant.ParseGuid((string)packed.ExecutionIdentity);
			handoverIdentity = ParseAssistant.ParseGuid((string)packed.HandoverIdentity);
			previousHandoverIdentity = !string.IsNullOrEmpty((string)packed.PreviousHandoverIdentity) ? (Guid?)ParseAssistant.ParseGuid((string)packed.PreviousHandoverIdentity) : null;
			processIdentity = (Guid)packed.ProcessIdentity;
			workflowVersion = ParseAssistant.ParseGuid((string)packed.WorkflowVersion);
            workflowIdentity = ParseAssistant.ParseGuid((string)packed.WorkflowIdentity);

			// The workflow found here is handed to each step instance as the trail is unpacked.
			var workflow = packingContext.Peek<IWorkflowSupplier>().SupplyWorkflow(workflowVersion);

			parallelExecutionStack = Unpacker.Unpack<ParallelExecutionStack>(packed.ParallelExecutionStack, packingContext);
			// Variables and public properties come back as trinket dictionaries, whatever space
			// types were packed.
			trinkets = new TrinketDictionary(Unpacker.UnpackDictionary<Trinket>(packed.Trinkets, packingContext));
			publicProperties = new TrinketDictionary(Unpacker.UnpackDictionary<Trinket>(packed.PublicProperties, packingContext));
			trail = Unpacker.UnpackMany<WorkflowStepInstance, Workflow>(packed.Trail, packingContext, workflow).ToArray();
			// A title that was null when packed was stored as the empty localized string, so it is
			// restored from that empty value.
			Title = Unpacker.Unpack<LocalizedTemplateString>(packed.Title, packingContext).ToMultiLanguageString();

			peggedUser = (string)packed.PeggedUser;

			// Packed data without roles yields an empty array, so Roles is never null after
			// unpacking.
			roles = packed.Roles != null ? packed.Roles.Thing.ToArray() : new string[] { };
		}
	}
}
