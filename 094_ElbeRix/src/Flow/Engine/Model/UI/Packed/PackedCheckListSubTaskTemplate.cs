using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    /// <summary>
    /// Checklist subtask built on the output subtask template; its rows come from the list property
    /// named in Source.
    /// </summary>
    public class PackedCheckListSubTaskTemplate : PackingContainer<PackedOutputSubTaskTemplate>
    {
        /// <summary>
        /// Packed dictionary of variable mappings, kept as a packed value and not read by this
        /// class.
        /// </summary>
        private PackedDictionary startVariableMappings;
        private PackedList preBlurbTemplates;
        private PackedBoolean allowAdd;
        private PackedString source;
        /// <summary>
        /// Names the entity property that holds the current row of the subtask variable.
        /// </summary>
        private PackedString currentRowName;

        public PackedDictionary StartVariableMappings
        {
            get => startVariableMappings;
            set => startVariableMappings = value;
        }

        public PackedList PreBlurbTemplates
        {
            get => preBlurbTemplates;
            set => preBlurbTemplates = value;
        }

        /// <summary>
        ///     This is a boolean condition that if set to true will allow the user to add more rows, ensuring they only scan rows
        ///     in the list.
        /// </summary>
        public PackedBoolean AllowAdd
        {
            get => allowAdd;
            set => allowAdd = value;
        }

        /// <summary>
        ///     This is a string property containing the name of the list property we
        ///     want to scan so that the user can add or remove items in this list.
        /// </summary>
        public PackedString Source
        {
            get => source;
            set => source = value;
        }

        /// <summary>
        ///     The entity property of the current subtask variable containing the current row property
        /// </summary>
        public PackedString CurrentRowName
        {
            get => currentRowName;
            set => currentRowName = value;
        }
    }
}
