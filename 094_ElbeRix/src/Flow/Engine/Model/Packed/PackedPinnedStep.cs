/*
 * Holds the packed interaction items, the icon string name and the background colour settings of a
 * pinned step on the single-connection step layer. System is imported only for the Obsolete
 * attribute.
 */
using System;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPinnedStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedList InteractionItems
        {
            get
            {
                return this.interactionItems;
            }
            set
            {
                this.interactionItems = value;
            }
        }
        public PackedString IconStringName
        {
            get
            {
                return this.iconStringName;
            }
            set
            {
                this.iconStringName = value;
            }
        }
        /// <summary>
        /// BackgroundColor is marked Obsolete, so any code that uses it draws a build warning.
        /// BackgroundColorIndex has its own field, and setting one never changes the other, so both
        /// can be packed with conflicting values.
        /// </summary>
        [Obsolete]
        public PackedString BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                this.backgroundColor = value;
            }
        }
        public PackedString BackgroundColorIndex
        {
            get
            {
                return this.backgroundColorIndex;
            }
            set
            {
                this.backgroundColorIndex = value;
            }
        }
        private PackedList interactionItems;
        private PackedString iconStringName;
        private PackedString backgroundColor;
        private PackedString backgroundColorIndex;
    }
}
