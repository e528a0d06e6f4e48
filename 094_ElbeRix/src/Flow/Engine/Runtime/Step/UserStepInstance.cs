/*
 * Holds the runtime state of a user step: the interaction items to display, the exits a user may
 * choose from, the chosen exit and an optional souvenir. When the engine calls Next, the outputs
 * of the input items are gathered into a name-keyed dictionary, a souvenir is built if the step
 * has a template, and the selected exit's index picks the outgoing connection. With no exit
 * selected, the flow ends there. Pack and the packed constructor write out and restore this state.
 * The extension class gives type tests and casts for the kinds of step instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class UserStepInstance : WorkflowStepInstance, ICanBePacked
	{
		private readonly List<InteractionItem> interactionItems;
		private readonly List<UserStepExit> exits;

		/// <summary>
		/// Stays null unless Next runs on a step with a souvenir template, or a packed souvenir is
		/// restored.
		/// </summary>
		private UserStepSouvenir souvenirOrNull;

		/// <summary>
		/// Null means no exit is chosen, which SelectedExitIndex reports as -1.
		/// </summary>
		private UserStepExit selectedExit;

		internal UserStepInstance(UserStep step, IEnumerable<InteractionItem> interactionItems, IEnumerable<UserStepExit> exits)
			: base(step)
		{
			this.interactionItems = interactionItems.ToList();
			this.exits = exits.ToList();
			// A new instance starts with the first exit preselected. With no exits, FirstOrDefault
			// gives null.
			selectedExit = this.Exits.FirstOrDefault();
		}

		public bool HasStartedSubworkflows
		{
			// True only when at least one sub-task list item reports started sub-tasks.
			get { return InteractionItems.Any(i => i is SubTaskListItem) && InteractionItems.OfType<SubTaskListItem>().Any(i => i.HasStartedSubTasks); }
		}

		public bool HasSouvenir
		{
			get { return souvenirOrNull != null; }
		}

		public UserStepSouvenir Souvenir
		{
			get { return souvenirOrNull; }
		}

		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, Context.IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement)
		{
			measurement.LogContextDebug("UserStepInstance -> Next. Selected exit index = " + SelectedExitIndex);
			// ToDictionary throws if two outputs share a name, so item output names must be
			// distinct.
			var output = Output(trinkets, context, measurement).ToDictionary(x => x.Name, x => x.Trinket);

			// sub workflow souvenir override
			if (UserStep.SouvenirTemplateOrNull != null)
				souvenirOrNull = UserStep.SouvenirTemplateOrNull.CreateSouvenir(new ChainedTrinketSpace(new ReadOnlyDictionaryTrinketSpace(output), trinkets), context.LanguageCode);

			// exit has been taken?
			if (SelectedExitIndex >= 0)
			{
				// The exit's Index is used as a position in Connections, so exit numbering must
				// follow connection order. For example, an exit with Index 1 leads to
				// Connections[1].Target.
				WorkflowStep nextStep = UserStep.Connections[SelectedExitIndex].Target;
				return new WorkflowTransition(nextStep, output);
			}
			else // no exit was selected -> this step was end point
				return WorkflowTransition.NullTransition(output);
		}

		/// <summary>
		/// Single-input items come first, then every output of the multi-input items. Union drops
		/// entries that compare equal.
		/// </summary>
		protected IEnumerable<NamedTrinket> Output(ITrinketSpace trinkets, Context.IExecutionContext context, TimeMeasurement measurement)
		{
			var inputFields = interactionItems.OfType<InputInteractionItem>().Select(i => i.Output(trinkets, context));
			var inputFields2 = interactionItems.OfType<MultiInputInteractionItem>().SelectMany(i => i.Outputs(trinkets, context));
			return inputFields.Union(inputFields2);
		}

		public UserStep UserStep
		{
			get { return (UserStep)Step; }
		}

		public bool IsOutputAcceptable
		{
			get
			{
				// A step with connections needs a chosen exit. A step without connections passes
				// this check with none.
				if (UserStep.HasConnections && this.SelectedExitOrNull == null)
					return false;

				return this.InteractionItems.OfType<InputInteractionItem>().All(i => i.IsOutputAcceptable);
			}
		}

		public IList<UserStepExit> Exits
		{
			get { return exits; }
		}

		public UserStepExit SelectedExitOrNull
		{
			get { return selectedExit; }
			set
			{
				// Null is allowed and clears the choice. Any other value must be an element of
				// Exits, as judged by Contains.
				if (value != null && !exits.Contains(value))
					throw new ArgumentException("The exit provided is not a part of the Exits collection for this user step.");

				selectedExit = value;
			}
		}

		private int SelectedExitIndex
		{
			get { return this.SelectedExitOrNull != null ? this.SelectedExitOrNull.Index : -1; }
		}

		/// <summary>A flat ordered list of interaction items to display.</summary>
		public IList<InteractionItem> InteractionItems
		{
			get { return interactionItems; }
		}

		/// <summary>
		/// Each inner sequence is one displayed row. One column yields each item as its own row,
		/// and an unknown dimension throws.
		/// </summary>
		public IEnumerable<IEnumerable<InteractionItem>> GetInteractionItems(LayoutDimension dimension)
		{
			switch (dimension)
			{
				case LayoutDimension.FourColumn:
					return GetInteractionItemRows(4);

				case LayoutDimension.TwoColumns:
					return GetInteractionItemRows(2);

				case LayoutDimension.OneColumn:
					return InteractionItems.Select(i => i.Yield());

				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Items are grouped by LayoutRow in order of first appearance. A row longer than colCount
		/// is split into chunks. For example, 5 items with colCount 2 give rows of 2, 2 and 1. A
		/// row that fits is yielded whole.
		/// </summary>
		private IEnumerable<IEnumerable<InteractionItem>> GetInteractionItemRows(int colCount)
		{
			foreach (var grpByRow in InteractionItems.GroupBy(i => i.LayoutRow))
			{
				InteractionItem[] rowItems = grpByRow.ToArray();
				if (rowItems.Length > colCount)
					for (int pos = 0; pos < rowItems.Length; pos += colCount)
						yield return rowItems.Skip(pos).Take(colCount);
				else
					yield return rowItems;
			}
		}

		/// <summary>
		/// The selected exit is stored as an index string, "-1" when none. The souvenir is packed
		/// only if present. The base class's packing is attached as the parent.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedUserStepInstance
			{
				InteractionItems = Packer.PackMany(InteractionItems.Cast<ICanBePacked>(), packingContext),
				Exits = Packer.PackMany(Exits.Cast<ICanBePacked>(), packingContext),
				ExitIndex = SelectedExitIndex.ToString(),
				Souvenir = HasSouvenir ? Packer.Pack(Souvenir, packingContext) : null,
			}.WithParent(base.Pack(packingContext));
		}

		public UserStepInstance(Packed.PackedUserStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			// Restoring items uses UserStep, which relies on the base constructor having already
			// restored Step from packed.Parent.
			var itemAssistant = new Runtime.UI.FilingAssistant(packingContext.Peek<ITreasurer>());
			var htb = new Model.UI.InteractionItemHabitat(itemAssistant, UserStep);
			interactionItems = Unpacker.UnpackMany<InteractionItem, Runtime.UI.IInteractionItemHabitat>(packed.InteractionItems, packingContext, htb).ToList();

			exits = Unpacker.UnpackMany<UserStepExit>(packed.Exits, packingContext).ToList();
			// If every packed exit has Index -1, they are renumbered 0..n-1 in list order, so
			// three exits get 0, 1 and 2. With no exits, All is true and nothing changes.
			if (exits.All(e => e.Index == -1))
			{
				int n = 0;
				foreach (var e in exits) e.Index = n++;
			}

			if (packed.Souvenir != null)
				souvenirOrNull = Unpacker.Unpack<UserStepSouvenir>(packed.Souvenir, packingContext);

			// Unlike a new instance, there is no default to the first exit. An index of -1, or one
			// matching no exit, leaves the selection null.
			int index = int.Parse((string)packed.ExitIndex);
			if (index >= 0)
				selectedExit = exits.FirstOrDefault(e => e.Index == index);
		}
	}

	/// <summary>
	/// Each Is method is a plain type test. Each As method is a direct cast, which throws
	/// InvalidCastException for a non-null instance of another type.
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
