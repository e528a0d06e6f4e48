using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// Abstract base for interaction items that produce several named outputs rather than one.
    /// Outputs simply forwards to the subclass's ToTrinkets. The filing assistant comes from the
    /// habitat passed in at construction, or, when unpacking, from the habitat found on the packing
    /// context. Output availability and acceptability default to true, and Restore does nothing
    /// unless a subclass overrides it.
    /// </summary>
    public abstract class MultiInputInteractionItem : InteractionItem
    {
        FilingAssistant filingAssistant;

        protected abstract IEnumerable<NamedTrinket> ToTrinkets(ITrinketSpace trinkets, IExecutionContext context);

        protected MultiInputInteractionItem(MultiInputInteractionItemTemplate template,
            IInteractionItemHabitat habitat) : base(template)
        {
            FilingAssistant = habitat.FilingAssistant;
        }

        public new MultiInputInteractionItemTemplate Template
        {
            get { return (MultiInputInteractionItemTemplate) base.Template; }
        }

        public FilingAssistant FilingAssistant
        {
            get { return filingAssistant; }
            private set { filingAssistant = value; }
        }


        public virtual bool IsOutputAvailable
        {
            get { return true; }
        }

        public virtual bool IsOutputAcceptable
        {
            get { return true; }
        }

        public IEnumerable<NamedTrinket> Outputs(ITrinketSpace trinkets, IExecutionContext context)

        {
            return ToTrinkets(trinkets, context);
        }

        public virtual void Restore(Trinket value)
        {

        }

        /// <summary>
        /// Returns the concrete packed type so subclasses can attach it as their own container's
        /// parent.
        /// </summary>
        internal PackedMultiInputInteractionItem Pack(PackingContext context)
        {
            return new PackedMultiInputInteractionItem().WithParent(base.Pack(context));
        }

        protected MultiInputInteractionItem(PackedMultiInputInteractionItem packed, PackingContext context) : base(packed.Parent, context)
        {
            // Unpacking needs an IInteractionItemHabitat already on the context; Peek reads it
            // without removing it.
            FilingAssistant = context.Peek<IInteractionItemHabitat>().FilingAssistant;
        }
    }
}
