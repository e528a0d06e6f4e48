/*
 * Holds the final state of a workflow run: the result record, the trinkets to hand to a linked
 * start, and the version and identifier of a workflow to continue into, where Guid.Empty means
 * none. Asking an end step for a next transition throws, so callers use
 * GetNextWorkflowTransitionOrNull to learn whether a linked workflow follows. Packing stores the
 * result and the linked trinkets through the packer and stores the two Guids as strings, which the
 * packed constructor parses back.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Serialization;
    using Model;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.Step.Packed;
    using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;

    public class EndStepInstance : WorkflowStepInstance, ICanBePacked, ITypeConvertable
    {
        public EndStepInstance(EndStep step, RecordTrinket result, Guid nextWorkflowVersionOrEmpty, Guid nextWorkflowIdentifier, TrinketDictionary linkedStartTrinkets)
            : base(step)
        {
            this.Result = result;
            this.NextWorkflowVersionOrEmpty = nextWorkflowVersionOrEmpty;
            this.NextWorkflowIdentifierOrEmpty = nextWorkflowIdentifier;
            this.LinkedStartTrinkets = linkedStartTrinkets;
        }

        /// <summary>
        /// Unlike the other values, this one has a public setter, so it can be replaced after
        /// construction and before the instance is packed or a linked transition is built.
        /// </summary>
        public TrinketDictionary LinkedStartTrinkets { get; set; }

        public RecordTrinket Result { get; }

        public Guid NextWorkflowVersionOrEmpty { get; }
        public Guid NextWorkflowIdentifierOrEmpty { get; }

        /// <summary>
        /// Hides the inherited Step with the EndStep type; the cast throws if the wrapped step is
        /// of another kind.
        /// </summary>
        public EndStep Step => (EndStep)base.Step;
        #region WorkflowStepInstance implementation

        internal override Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood nursery, IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement)
        {
            // This signals a programming error through ProgrammerSanityException instead of
            // returning a workflow failure.
            throw new ProgrammerSanityException("You are not supposed to call Next() on an end step.");
        }

        internal LinkedWorkflowTransition GetNextWorkflowTransitionOrNull()
        {
            // Only the version is checked: when it is set, the transition is built even if the
            // identifier is Guid.Empty. A null return means the run ends with no follow-up
            // workflow.
            if (NextWorkflowVersionOrEmpty != Guid.Empty)
            {
                return new LinkedWorkflowTransition(NextWorkflowVersionOrEmpty, NextWorkflowIdentifierOrEmpty, LinkedStartTrinkets);
            }

            return null;
        }
        #endregion

        #region Serialization
        public EndStepInstance(
            WorkflowStepInstanceContainer container,
            EndStep step,
            RecordTrinket result,
            Guid nextWorkflowVersionOrEmpty,
            Guid nextWorkflowIdentifier,
            TrinketDictionary linkedStartTrinkets,
            PackingContext context)
            : base(container, context, step)
        {
            this.Result = result;
            this.NextWorkflowVersionOrEmpty = nextWorkflowVersionOrEmpty;
            this.NextWorkflowIdentifierOrEmpty = nextWorkflowIdentifier;
            this.LinkedStartTrinkets = linkedStartTrinkets;
        }

        #region Implementation of ICanBePacked

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Guid.ToString and Guid.Parse round-trip each other, so an empty Guid survives
            // packing and still means no linked workflow after unpacking.
            return new Packed.PackedEndStepInstance
            {
                Result = Packer.Pack(Result, packingContext),
                NextWorkflowVersionOrEmpty = NextWorkflowVersionOrEmpty.ToString(),
                NextWorkflowIdentifierOrEmpty = NextWorkflowIdentifierOrEmpty.ToString(),
                LinkedStartTrinkets = Packer.Pack(LinkedStartTrinkets, packingContext)
            }.WithParent(base.Pack( packingContext));
        }

        #endregion

        public EndStepInstance(PackedEndStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Result = Unpacker.Unpack<RecordTrinket>(packed.Result, packingContext);
            // Guid.Parse throws a FormatException when the packed string is not a valid Guid, so
            // unpacking fails on malformed data.
            NextWorkflowVersionOrEmpty = Guid.Parse(packed.NextWorkflowVersionOrEmpty);
            NextWorkflowIdentifierOrEmpty = Guid.Parse(packed.NextWorkflowIdentifierOrEmpty);
            LinkedStartTrinkets = Unpacker.Unpack<TrinketDictionary>(packed.LinkedStartTrinkets, packingContext);
        }
        #endregion
    }
}
