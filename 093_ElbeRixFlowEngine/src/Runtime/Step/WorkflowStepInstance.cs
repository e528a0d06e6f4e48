/*
 * Defines the abstract runtime instance of a workflow step, along with type-test and cast helpers
 * for its subclasses. Each instance pairs a non-null WorkflowStep with its own identity and a
 * timestamp. A fresh instance gets a new GUID and the current local time. The two restoring
 * constructors first build that fresh state through the main constructor, then replace the
 * identity, and replace the timestamp when one was stored. Pack and the PackedWorkflowStepInstance
 * constructor form one round trip; the converter container constructor serves the JSON converters.
 * Subclasses supply the step logic through Next.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public abstract class WorkflowStepInstance
	{
		/// <summary>
		/// The main constructor, which every other constructor here chains to. A null step throws
		/// ArgumentNullException before any state is used, so Step is never null after
		/// construction.
		/// </summary>
		protected WorkflowStepInstance(WorkflowStep step)
		{
			Timestamp = DateTime.Now;
			Step = step ?? throw new ArgumentNullException(nameof(step));
			Identity = Guid.NewGuid();
		}
		public Guid Identity { get; private set; }
		public virtual bool IsReversible => true;
		public WorkflowStep Step { get; private set; }

		public DateTime Timestamp
		{
			get;
			private set;
		}


		/// <summary>
		/// Works out the transition out of this step, or a failure. The trail holds the instances
		/// passed so far, and measurement collects timing for the step.
		/// </summary>
		internal abstract Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement);

		/// <summary>
		/// By default this just forwards to Next. The cancellation token is not passed on, so
		/// cancelling has no effect unless a subclass overrides this method.
		/// </summary>
		public virtual Task<WorkflowTransitionOrFailure> NextAsync(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement, CancellationToken cancellationToken)
		{
			return Next(trinkets, context, neighborhood, trail, creationType, measurement);
		}

		/// <summary>
		/// These flags default to false and are meant to be overridden by subclasses that must
		/// survive delivering, the resting trail or consolidation.
		/// </summary>
		public virtual bool KeepWhenDelivering => false;

		internal virtual bool ShouldRetainInRestingTrail() => false;

		internal virtual bool ShouldRetainDuringConsolidation() => false;

		/// <summary>
		/// Used by the JSON converters. The step is given directly, and a null step still throws
		/// through the chained constructor. If the container's TimeStamp is default(DateTime), the
		/// construction-time Now is kept instead.
		/// </summary>
		internal WorkflowStepInstance(TypeConverters.WorkflowStepInstanceContainer container, PackingContext packingContext, WorkflowStep workflowStep) : this(workflowStep)
		{
			Identity = container.InstanceIdentity;
			if (container.TimeStamp != default)
			{
				Timestamp = container.TimeStamp;
			}
		}

		/// <summary>
		/// Stores the timestamp as text in the invariant culture's general format. That format has
		/// no fraction of a second, so a restored Timestamp is whole seconds. The format and
		/// culture must match the DateTime.Parse call in the packed constructor.
		/// </summary>
		protected PackedWorkflowStepInstance Pack(PackingContext packingContext)
		{
			return new PackedWorkflowStepInstance
			{
				StepIdentity = Step.Identity,
				InstanceIdentity = Identity,
				Timestamp = Timestamp.ToString(CultureInfo.InvariantCulture)
			};
		}

		/// <summary>
		/// Resolves the step by identity from the Workflow in the packing context. A step that is
		/// not found gives null and throws ArgumentNullException. A null stored timestamp keeps the
		/// construction-time Now.
		/// </summary>
		protected WorkflowStepInstance(PackedWorkflowStepInstance packed, PackingContext packingContext) : this(packingContext.Peek<Workflow>().FindWorkflowStep(packed.StepIdentity))
		{
			Identity = packed.InstanceIdentity;
			if (packed.Timestamp != null)
			{
				Timestamp = DateTime.Parse(packed.Timestamp, CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// Each Is method uses a type test, so it returns false for null. Each As method uses a direct
	/// cast: it throws InvalidCastException on a type mismatch and returns null for a null
	/// instance.
	/// </summary>
	public static class WorkflowStepInstanceExtension
	{
		public static bool IsUser(this WorkflowStepInstance instance)
		{
			return instance is UserStepInstance;
		}

		public static UserStepInstance AsUser(this WorkflowStepInstance instance)
		{
			return (UserStepInstance)instance;
		}

		public static bool IsMachine(this WorkflowStepInstance instance)
		{
			return instance is MachineStepInstance;
		}

		public static MachineStepInstance AsMachine(this WorkflowStepInstance instance)
		{
			return (MachineStepInstance)instance;
		}

		public static bool IsHandover(this WorkflowStepInstance instance)
		{
			return instance is HandoverStepInstance;
		}

		public static bool IsEntryPoint(this WorkflowStepInstance instance)
		{
			return instance is EntryPointInstance;
		}

		public static HandoverStepInstance AsHandover(this WorkflowStepInstance instance)
		{
			return (HandoverStepInstance)instance;
		}

		public static bool IsPickup(this WorkflowStepInstance instance)
		{
			return instance is PickupStepInstance;
		}

		public static PickupStepInstance AsPickup(this WorkflowStepInstance instance)
		{
			return (PickupStepInstance)instance;
		}

		public static bool IsJoin(this WorkflowStepInstance instance)
		{
			return instance is JoinStepInstance;
		}

		public static bool IsDecision(this WorkflowStepInstance instance)
		{
			return instance is DecisionStepInstance;
		}

		public static bool IsAssertion(this WorkflowStepInstance instance)
		{
			return instance is AssertionStepInstance;
		}

		public static bool IsScript(this WorkflowStepInstance instance)
		{
			return instance is ScriptStepInstance;
		}

		public static bool IsAssignment(this WorkflowStepInstance instance)
		{
			return instance is AssignmentStepInstance;
		}

		public static JoinStepInstance AsJoin(this WorkflowStepInstance instance)
		{
			return (JoinStepInstance)instance;
		}

		public static bool IsEnd(this WorkflowStepInstance instance)
		{
			return instance is EndStepInstance;
		}

		public static EndStepInstance AsEnd(this WorkflowStepInstance instance)
		{
			return (EndStepInstance)instance;
		}

		public static bool IsCheckpoint(this WorkflowStepInstance instance)
		{
			return instance is CheckpointStepInstance;
		}

		public static bool IsPush(this WorkflowStepInstance instance)
		{
			return instance is PushStepInstance;
		}

		public static PushStepInstance AsPush(this WorkflowStepInstance instance)
		{
			return (PushStepInstance)instance;
		}

		public static bool IsPop(this WorkflowStepInstance instance)
		{
			return instance is PopStepInstance;
		}

		public static PopStepInstance AsPop(this WorkflowStepInstance instance)
		{
			return (PopStepInstance)instance;
		}

		public static bool IsPinned(this WorkflowStepInstance instance)
		{
			return instance is PinnedStepInstance;
		}

		public static PinnedStepInstance AsPinned(this WorkflowStepInstance instance)
		{
			return (PinnedStepInstance)instance;
		}

		public static CheckpointStepInstance AsCheckpoint(this WorkflowStepInstance instance)
		{
			return (CheckpointStepInstance)instance;
		}
	}

}
