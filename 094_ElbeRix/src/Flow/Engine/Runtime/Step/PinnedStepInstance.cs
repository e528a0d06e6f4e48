/*
 * Pinned step instance holding a fixed array of interaction items, an icon name and a background
 * color index. It packs into PackedPinnedStepInstance and can be rebuilt from one. On rebuild, the
 * items are unpacked into a habitat made for this step, using a filing assistant over the
 * treasurer taken from the packing context.
 */
using System.Linq;
using System.Collections.Generic;

using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;

using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class PinnedStepInstance: SingleConnectionStepInstance, ICanBePacked
    {
        private readonly InteractionItem[] interactionItems;

        #region ICanBePacked

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            // Each item is packed through its ICanBePacked side, and the color index is stored as
            // its decimal text.
            return new PackedPinnedStepInstance {
                InteractionItems = Packer.PackMany(InteractionItems.Cast<ICanBePacked>(), packingContext),
                IconStringName = IconStringName,
                BackgroundColorIndex = BackgroundColorIndex.ToString()
            }.WithParent(Pack(packingContext));
        }

        public PinnedStepInstance(PackedPinnedStepInstance packed, PackingContext context)
            : base(packed.Parent, context)
        {
            var assistant = new FilingAssistant(context.Peek<ITreasurer>());
            // PinnedStep is usable here because the base constructor has already run and set Step.
            var habitat = new InteractionItemHabitat(assistant, PinnedStep);

            this.interactionItems = Unpacker.UnpackMany<InteractionItem, IInteractionItemHabitat>(
                packed.InteractionItems, context, habitat).ToArray();

            this.IconStringName = packed.IconStringName;

            // A null packed index becomes -1; otherwise the text is parsed as an integer, so "3"
            // gives 3 and non-numeric text throws.
            this.BackgroundColorIndex = packed.BackgroundColorIndex == null ? -1 : int.Parse(packed.BackgroundColorIndex);
        }

        #endregion

        internal PinnedStepInstance(
            PinnedStep step,
            IEnumerable<InteractionItem> items,
            string iconStringName,
            int backgroundColorIndex
        )
            : base(step)
        {
            // The passed sequence is enumerated once into an array here.
            this.interactionItems = items.ToArray();
            this.IconStringName = iconStringName;
            this.BackgroundColorIndex = backgroundColorIndex;
        }

        public PinnedStep PinnedStep => (PinnedStep)Step;

        public IEnumerable<InteractionItem> InteractionItems => interactionItems;

        public string IconStringName { get; set; }

        public int BackgroundColorIndex { get; set; }
    }
}
