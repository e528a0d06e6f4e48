/*
 * Packed pinned step: interaction items, an icon name and a background colour.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPinnedStep : PackingContainer<PackedSingleConnectionStep>
	{
        public PackedList InteractionItems { get; set; }

        public PackedString IconStringName { get; set; }

        /// <summary>
        /// BackgroundColor is marked Obsolete; BackgroundColorIndex holds the colour as an index
        /// string.
        /// </summary>
        [System.Obsolete]
        public PackedString BackgroundColor { get; set; }

        public PackedString BackgroundColorIndex { get; set; }
    }
}
