/*
 * Describes one connection of a user step: a target string, a condition string, a text container
 * and a default flag, each stored as given.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserStepConnection : PackingContainer
    {
        public PackedString Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
            }
        }
        public PackedString Condition
        {
            get
            {
                return this.condition;
            }
            set
            {
                this.condition = value;
            }
        }
        public PackingContainer Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
        /// <summary>
        /// IsDefault is a separate flag on each connection. This class does not stop several
        /// connections in one list from all being marked default, or none of them.
        /// </summary>
        public PackedBoolean IsDefault
        {
            get
            {
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
            }
        }
        private PackedString target;
        private PackedString condition;
        private PackingContainer text;
        private PackedBoolean isDefault;
    }
}
