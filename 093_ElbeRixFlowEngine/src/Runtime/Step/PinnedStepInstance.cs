/*
 * Holds a pinned step's interaction items, icon name and background color index. The items are
 * copied into an array when the instance is built. Packing stores the items through
 * Packer.PackMany and writes the color index as a string. Unpacking rebuilds the items inside a
 * habitat made from the packing context's ITreasurer and this instance's PinnedStep.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class PinnedStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Kept as a private array so that later changes to the sequence passed in cannot alter the
        /// items; callers see it only as IEnumerable.
        /// </summary>
        private readonly InteractionItem[] interactionItems;

        public PinnedStepInstance(
            PinnedStep step,
            IEnumerable<InteractionItem> items,
            string iconStringName,
            int backgroundColorIndex)
            : base(step)
        {
            // ToArray takes a snapshot. A null items argument throws ArgumentNullException here.
            interactionItems = items.ToArray();
            IconStringName = iconStringName;
            BackgroundColorIndex = backgroundColorIndex;
        }

        public PinnedStep PinnedStep => (PinnedStep)Step;

        public IEnumerable<InteractionItem> InteractionItems => interactionItems;

        public string IconStringName { get; set; }

        public int BackgroundColorIndex { get; set; }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
            => new Packed.PackedPinnedStepInstance
            {
                InteractionItems = Packer.PackMany(InteractionItems.Cast<ICanBePacked>(), packingContext),
                IconStringName = IconStringName,           
                BackgroundColorIndex = BackgroundColorIndex.ToString(), // use string to be backward compatible
            }.WithParent(Pack(packingContext));

        public PinnedStepInstance(PackedPinnedStepInstance packed, PackingContext context)
            : base(packed.Parent, context)
        {
            // PinnedStep reads Step, which the base constructor has already set, so the habitat is
            // given this instance's own step.
            var habitat = new InteractionItemHabitat(new FilingAssistant(context.Peek<ITreasurer>()), PinnedStep);
            this.interactionItems =
                Unpacker.UnpackMany<InteractionItem, IInteractionItemHabitat>(packed.InteractionItems, context, habitat)
                .ToArray();

            IconStringName = packed.IconStringName;
            // A missing value becomes -1. A stored value such as "7" parses to 7, and a
            // non-numeric string makes int.Parse throw FormatException.
            BackgroundColorIndex = packed.BackgroundColorIndex != null ? int.Parse(packed.BackgroundColorIndex) : -1;
        }

        internal PinnedStepInstance(WorkflowStepInstanceContainer container,
            IEnumerable<InteractionItem> interactionItems,
            string iconStringName,
            int backgroundColorIndex,
            PackingContext context,
            PinnedStep pinnedStep)
            : base(container, context, pinnedStep)
        {
            // This is the same snapshot as the public constructor, so the container and the caller
            // do not share the collection.
            this.interactionItems = interactionItems.ToArray();
            IconStringName = iconStringName;
            BackgroundColorIndex = backgroundColorIndex;
        }
    }
}
