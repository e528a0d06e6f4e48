/*
 * Base for interaction items that emit several named trinkets instead of a single one. Outputs
 * forwards straight to the subclass's ToTrinkets, and both output flags default to true, so an
 * item accepts and offers output unless a subclass overrides them. Each constructor takes the
 * FilingAssistant from a habitat. When built from a template, that habitat is passed in directly.
 * When restored, it is the IInteractionItemHabitat on top of the PackingContext, so one must be
 * pushed before unpacking.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class MultiInputInteractionItem : InteractionItem
    {

        public new MultiInputInteractionItemTemplate Template
        { get { return (MultiInputInteractionItemTemplate)base.Template; } }

        public FilingAssistant FilingAssistant
        {
            get; private set;
        }

        protected abstract IAsyncEnumerable<NamedTrinket> ToTrinkets(ITrinketSpace trinkets, IExecutionContext context);

        public virtual bool IsOutputAvailable { get { return true; } }
        public virtual bool IsOutputAcceptable { get { return true; } }

        public IAsyncEnumerable<NamedTrinket> Outputs(ITrinketSpace trinkets, IExecutionContext context)
        {
            return ToTrinkets(trinkets, context);
        }

        /// <summary>
        /// The default ignores the value; it only has an effect in an override.
        /// </summary>
        public virtual void Restore(Trinket value)
        {
        }

        protected MultiInputInteractionItem(
            MultiInputInteractionItemTemplate template, bool hidden, IInteractionItemHabitat habitat)
            : base(template, hidden)
        {
            FilingAssistant = habitat.FilingAssistant;
        }

        /// <summary>
        /// Hides the base Pack with new; the wrapper adds no fields of its own and only nests the
        /// base packing as its parent.
        /// </summary>
        internal new PackedMultiInputInteractionItem Pack(PackingContext context)
        {
            return new PackedMultiInputInteractionItem().WithParent(base.Pack(context));
        }

        protected MultiInputInteractionItem(PackedMultiInputInteractionItem packed, PackingContext context)
            : base(packed.Parent,context)
        {
            FilingAssistant = context.Peek<IInteractionItemHabitat>().FilingAssistant;
        }

        internal MultiInputInteractionItem(Runtime.UI.TypeConverters.Containers.MultiInputInteractionItemContainer container,PackingContext context): base(container.Parent,context)
        {
            FilingAssistant = context.Peek<IInteractionItemHabitat>().FilingAssistant;
        }
    }
}
