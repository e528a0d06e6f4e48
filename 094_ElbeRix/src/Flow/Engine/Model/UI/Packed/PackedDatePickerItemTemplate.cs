/*
 * Holds the packed settings of a date-picking input item: a prompt, a default value and a flag for
 * empty input. Each is a plain field whose property stores and returns the reference without any
 * checks.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedDatePickerItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackingContainer prompt;
        private PackingContainer defaultValue;
        /// <summary>
        /// This member is typed as PackedBoolean rather than as a general container.
        /// </summary>
        private PackedBoolean allowEmpty;

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        /// <summary>
        ///     The default value to show for this control
        /// </summary>
        public PackingContainer DefaultValue
        {
            get => defaultValue;
            set => defaultValue = value;
        }

        public PackedBoolean AllowEmpty
        {
            get => allowEmpty;
            set => allowEmpty = value;
        }
    }
}
