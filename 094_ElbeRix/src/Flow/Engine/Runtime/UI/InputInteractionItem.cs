/*
 * Base for interaction items that produce a value: a subclass turns its state into a trinket, and
 * Output names it with the template's output variable. The filing assistant comes from the habitat
 * passed in or, when unpacked, from the IInteractionItemHabitat obtained from the packing context,
 * so one must be available there before unpacking.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class InputInteractionItem : InteractionItem
    {
        protected InputInteractionItem(InputInteractionItemTemplate template, IInteractionItemHabitat habitat)
            : base(template)
        {
            FilingAssistant = habitat.FilingAssistant;
        }
        
        public new InputInteractionItemTemplate Template
        {
            get { return (InputInteractionItemTemplate) base.Template; }
        }

        public FilingAssistant FilingAssistant { get; private set; }

        /// <summary>
        /// Both availability and acceptability default to true; subclasses may override either.
        /// </summary>
        public virtual bool IsOutputAvailable
        {
            get { return true; }
        }

        public virtual bool IsOutputAcceptable
        {
            get { return true; }
        }

        public string OutputVariableName
        {
            get { return Template.OutputVariableName; }
        }

        public NamedTrinket Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            return ToTrinket(trinkets, context).ToNamedTrinket(OutputVariableName);
        }

        public virtual void Restore(Trinket value)
        {
        }

        protected abstract Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context);
        
        /// <summary>
        /// Hides rather than overrides the base Pack, so a caller holding an InteractionItem
        /// reference gets only the base packing; this version wraps that base result as its parent.
        /// </summary>
        internal new PackedInputInteractionItem Pack(PackingContext context)
        {
            return new PackedInputInteractionItem().WithParent(base.Pack(context));
        }

        protected InputInteractionItem(PackedInputInteractionItem packed, PackingContext context)
            : base(packed.Parent, context)
        {
            FilingAssistant = context.Peek<IInteractionItemHabitat>().FilingAssistant;
        }
    }
}
