/*
 * Holds the outcome of an end step: a result record, an optional link to a next workflow, and the
 * trinkets to start that workflow with. Next always throws for this type, so the caller must
 * finish the run here instead of asking for a transition. GetNextWorkflowTransitionOrNull tells
 * the caller whether to continue in a linked workflow. Packing writes the two Guids as strings and
 * the trinket data through Packer, and the unpacking constructor reverses each field.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	/// <summary>
	/// Step instance for end steps.
	/// </summary>
	public class EndStepInstance : WorkflowStepInstance, ICanBePacked
	{
		/// <summary>
		/// The nextWorkflowIdentifier parameter is stored as NextWorkflowIdentifierOrEmpty, so an
		/// empty Guid may be passed when there is no link.
		/// </summary>
		public EndStepInstance(EndStep step, RecordTrinket result, Guid nextWorkflowVersionOrEmpty, Guid nextWorkflowIdentifier, TrinketDictionary linkedStartTrinkets) 
			: base(step)
		{
			Result = result;
			NextWorkflowVersionOrEmpty = nextWorkflowVersionOrEmpty;
			NextWorkflowIdentifierOrEmpty = nextWorkflowIdentifier;
			LinkedStartTrinkets = linkedStartTrinkets;
		}
		/// <summary>
		/// This has a public setter, unlike the other properties, so it can be replaced after
		/// construction.
		/// </summary>
		public TrinketDictionary LinkedStartTrinkets {
			get;
			set;
		}
		public RecordTrinket Result {
			get;
			private set;
		}
		public Guid NextWorkflowVersionOrEmpty {
			get;
			private set;
		}
		public Guid NextWorkflowIdentifierOrEmpty {
			get;
			private set;
		}
		public EndStep Step {
			get {
				return (EndStep) base.Step;
			}
		}
		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood nursery, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement)
		{
			throw new ProgrammerSanityException("You are not supposed to call Next() on an end step.");
		}
		internal LinkedWorkflowTransition GetNextWorkflowTransitionOrNull() 
		{
			// Only the version Guid decides whether a link exists. With an empty version, null is
			// returned even if the identifier is set. With a set version, the identifier is passed
			// on as it is, including when it is empty.
			if (NextWorkflowVersionOrEmpty != Guid.Empty) {
				return new LinkedWorkflowTransition(NextWorkflowVersionOrEmpty, NextWorkflowIdentifierOrEmpty, LinkedStartTrinkets);
			}
			return null;
		}
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedEndStepInstance {
				Result = Packer.Pack(Result, packingContext),
				NextWorkflowVersionOrEmpty = NextWorkflowVersionOrEmpty.ToString(),
				NextWorkflowIdentifierOrEmpty = NextWorkflowIdentifierOrEmpty.ToString(),
				LinkedStartTrinkets = Packer.Pack(LinkedStartTrinkets, packingContext),
			}.WithParent(base.Pack(packingContext));
		}
		public EndStepInstance(PackedEndStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			Result = Unpacker.Unpack<RecordTrinket>(packed.Result, packingContext);
			// The Guids round-trip as strings, so Guid.Empty packs and parses back to Guid.Empty.
			NextWorkflowVersionOrEmpty = ParseAssistant.ParseGuid((string) packed.NextWorkflowVersionOrEmpty);
			NextWorkflowIdentifierOrEmpty = ParseAssistant.ParseGuid((string) packed.NextWorkflowIdentifierOrEmpty);
			LinkedStartTrinkets = Unpacker.Unpack<TrinketDictionary>(packed.LinkedStartTrinkets, packingContext);
		}
	}
}
