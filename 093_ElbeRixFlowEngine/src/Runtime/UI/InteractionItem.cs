/*
 * Root of the interaction items: it binds an item to its template, which supplies the layout row
 * and identity, and records whether the item is hidden. Subclasses add merging, visitor dispatch
 * and the treasure search. Packing keeps only the template identity. Unpacking looks the template
 * up again through the IInteractionItemHabitat on the packing context.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class InteractionItem
    {
        public int LayoutRow => Template.LayoutRow;

        public InteractionItemTemplate Template { get; private set; }

        public bool Hidden { get; }

        public PackedInteractionItem Pack(PackingContext context)
        {
            return new PackedInteractionItem
            {
                TemplateId = Template.Identity,
            };
        }

        public abstract Task MergeFrom(InteractionItem predecessor);

        public abstract T Accept<T>(IInteractionItemVisitor<T> visitor);

        public abstract IAsyncEnumerable<Treasure> FindTreasures();

        protected InteractionItem(InteractionItemTemplate template, bool hidden)
        {
            Template = template ?? throw new ArgumentNullException(nameof(template));
            Hidden = hidden;
        }

        /// <summary>
        /// Hidden stays false on this path.
        /// </summary>
        protected InteractionItem(InteractionItemTemplate template)
        {
            Template = template ?? throw new ArgumentNullException(nameof(template));
        }

        /// <summary>
        /// TemplateId must be a string in Guid form, otherwise the cast or Guid.Parse throws. The
        /// packed record carries no hidden flag, so items rebuilt this way are never hidden.
        /// </summary>
        protected InteractionItem(PackedInteractionItem packed, PackingContext context)
            : this(context.Peek<IInteractionItemHabitat>().FindInteractionItemTemplate(Guid.Parse((string) packed.TemplateId)), false)
        {
        }

        protected InteractionItem(InteractionItemContainer container, PackingContext context)
            : this(context.Peek<IInteractionItemHabitat>().FindInteractionItemTemplate(container.TemplateId), container.Hidden)
        {
        }
    }
}
