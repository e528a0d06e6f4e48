/*
 * Defines packed data shapes for UI interaction content: an error-or-result holder, menu rows,
 * file references, and a set of display and input items. Each class only stores values, and each
 * public property reads and writes one private field with no validation, default or copying.
 * Display items derive from PackingContainer<PackedInteractionItem>, input items from
 * PackingContainer<PackedInputInteractionItem>, and item creation from
 * PackingContainer<PackedOutputSubTask>. PackedInputInteractionItem itself derives from
 * PackingContainer<PackedInteractionItem>. Fields typed as the base PackingContainer can hold any
 * other packed value, so these shapes nest.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    // Represents a potential error
    public class PackedErrand : PackingContainer
    {
        /// <summary>
        /// An optional human-readable string
        /// </summary>
        public PackedString Text
        {
            get => text;
            set => text = value;
        }
        /// <summary>
        /// An optional list of more detailed descriptions of what went wrong
        /// </summary>
        public PackedList Blurbs
        {
            get => blurbs;
            set => blurbs = value;
        }
        /// <summary>
        /// Returned flow state result; ommitted if there was an error.
        /// </summary>
        public PackingContainer ResultOrNull
        {
            get => resultOrNull;
            set => resultOrNull = value;
        }
        /// <summary>
        /// Text, Blurbs and ResultOrNull are assigned independently, and nothing in this class ties
        /// them together. The rule that ResultOrNull is omitted on error holds only if whoever
        /// fills the object keeps it.
        /// </summary>
        private PackedString text;
        private PackedList blurbs;
        private PackingContainer resultOrNull;
    }
    public class PackedMenuRow : PackingContainer
    {
        public PackingContainer Value
        {
            get => value;
            // Inside a setter, value is the implicit parameter, so this.value is needed to reach
            // the field. The getter's bare value already means the field. The same pattern recurs
            // in the item classes below.
            set => this.value = value;
        }
        public PackedString DisplayText
        {
            get => displayText;
            set => displayText = value;
        }
        /// <summary>
        /// Value uses the base PackingContainer type, so a row can carry any packed value alongside
        /// its DisplayText.
        /// </summary>
        private PackingContainer value;
        private PackedString displayText;
    }
    public class PackedImageViewerItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString URI
        {
            get => uri;
            set => uri = value;
        }

        private PackedString uri;
    }
    /// <summary>
    /// This class has no members of its own. It serves as the type argument that the input items
    /// below pass to PackingContainer&lt;T&gt;.
    /// </summary>
    public class PackedInputInteractionItem : PackingContainer<PackedInteractionItem>
    {
    }
    public class PackedItemCreationSubTask : PackingContainer<PackedOutputSubTask>
    {
        public PackedList Items
        {
            get => items;
            set => items = value;
        }

        private PackedList items;
    }
    public class PackedHeaderItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString Text
        {
            get => text;
            set => text = value;
        }
        private PackedString text;
    }
    public class PackedLinkItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString LargeText
        {
            get => largeText;
            set => largeText = value;
        }
        public PackedString SmallText
        {
            get => smallText;
            set => smallText = value;
        }
        public PackedString URI
        {
            get => uri;
            set => uri = value;
        }
        private PackedString largeText;
        private PackedString smallText;
        private PackedString uri;
    }
    public class PackedLocationInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Value
        {
            get => value;
            set => this.value = value;
        }
        public PackedString Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        public PackedString FailureText
        {
            get => failureText;
            set => failureText = value;
        }
        /// <summary>
        /// AllowFailure and FailureText are only stored. Nothing here compares Value against them.
        /// </summary>
        public PackedBoolean AllowFailure
        {
            get => allowFailure;
            set => allowFailure = value;
        }

        private PackedString value;
        private PackedString prompt;
        private PackedString failureText;
        private PackedBoolean allowFailure;
    }
    public class PackedListSelectionItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get => prompt;
            set => prompt = value;
        }
        /// <summary>
        /// Rows is typed as a plain PackingContainer, unlike PackedListPresentationItem.Rows, which
        /// is a PackedList. Any packed value is accepted here, and no list shape is checked.
        /// </summary>
        public PackingContainer Rows
        {
            get => rows;
            set => rows = value;
        }

        public PackedBoolean AutoShow
        {
            get => autoShow;
            set => autoShow = value;
        }

        private PackedString prompt;
        private PackingContainer rows;
        private PackedBoolean autoShow;

    }

    public class PackedListPresentationItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString Prompt
        {
            get => prompt;
            set => prompt = value;
        }
        public PackedList Rows
        {
            get => rows;
            set => rows = value;
        }
        private PackedString prompt;
        private PackedList rows;
    }
    public class PackedDatePickerItem : PackingContainer<PackedInputInteractionItem>
    {
        /// <summary>
        /// The date is held as a PackedString, so no parsing or range check takes place in this
        /// class.
        /// </summary>
        public PackedString Value
        {
            get => value;
            set => this.value = value;
        }
        public PackedString Prompt
        {
            get => prompt;
            set => prompt = value;
        }
        /// <summary>
        /// AllowEmpty is a stored flag only. An empty or null Value is not rejected here whatever
        /// it holds.
        /// </summary>
        public PackedBoolean AllowEmpty
        {
            get => allowEmpty;
            set => allowEmpty = value;
        }

        private PackedString value;
        private PackedString prompt;
        private PackedBoolean allowEmpty;
    }
    public class PackedCameraInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get => prompt;
            set => prompt = value;
        }
        public PackingContainer Value
        {
            get => value;
            set => this.value = value;
        }

        private PackedString prompt;
        /// <summary>
        /// Value takes any PackingContainer, so the captured content is not restricted to one
        /// packed type.
        /// </summary>
        private PackingContainer value;
    }

    public class PackedFileReference : PackingContainer
    {
        public PackedString Name
        {
            get => name;
            set => name = value;
        }
        public PackingContainer Treasure
        {
            get => treasure;
            set => treasure = value;
        }

        private PackedString name;
        /// <summary>
        /// Treasure likewise accepts any PackingContainer. Name is kept separately and is not
        /// checked against it.
        /// </summary>
        private PackingContainer treasure;
    }
    public class PackedCheckBoxItem : PackingContainer<PackedInputInteractionItem>
    {
        /// <summary>
        /// Unlike the other input items, whose Value is a PackedString or a PackingContainer, this
        /// Value is a PackedBoolean.
        /// </summary>
        public PackedBoolean Value
        {
            get => value;
            set => this.value = value;
        }
        public PackedString Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        private PackedBoolean value;
        private PackedString prompt;

    }
}
