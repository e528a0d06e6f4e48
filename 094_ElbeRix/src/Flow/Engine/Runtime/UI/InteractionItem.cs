/*
 * Base for items laid out in an interaction, each tied to a required template whose identity is
 * all that packing stores; unpacking looks the template up again by that identity through the
 * habitat the packing context supplies.
 */
using System;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class InteractionItem
    {
        protected InteractionItem(InteractionItemTemplate template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            Template = template;
        }

        public int LayoutRow
        {
            get { return Template.LayoutRow; }
        }

        public virtual void Copy(InteractionItem interactionItem)
        {
        }

        public InteractionItemTemplate Template { get; private set; }
        
        public PackedInteractionItem Pack(PackingContext context)
        {
            return new PackedInteractionItem
            {
                TemplateId = (PackedString)Template.Identity
            };
        }

        /// <summary>
        /// The stored identity is parsed as a Guid and looked up through the habitat, so the
        /// template must still be findable there when unpacking.
        /// </summary>
        protected InteractionItem(PackedInteractionItem packed, PackingContext context)
            : this(context.Peek<IInteractionItemHabitat>().FindInteractionItemTemplate(ParseAssistant.ParseGuid((string)packed.TemplateId)))
        {
        }
    }
}
