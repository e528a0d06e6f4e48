using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    /// <summary>
    /// Check box input item with its own prompt, required flag and default.
    /// </summary>
    public class PackedCheckBoxItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackingContainer prompt;
        /// <summary>
        /// When true, the client may not move forward until the box is checked, per the summary
        /// below.
        /// </summary>
        private PackedBoolean mustBeChecked;
        private PackingContainer defaultValue;

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }

        /// <summary>
        ///     Boolean that when true will ensure the checkbox is checked and won't let the client move forward if it's not
        /// </summary>
        public PackedBoolean MustBeChecked
        {
            get => mustBeChecked;
            set => mustBeChecked = value;
        }

        public PackingContainer DefaultValue
        {
            get => defaultValue;
            set => defaultValue = value;
        }
    }
}
