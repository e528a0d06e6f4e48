/*
 * Pairs a title container with a value container, both held as bare PackingContainer references.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserStepSouvenirBlurbTemplate : PackingContainer
    {
        public PackingContainer Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }
        public PackingContainer Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Inside this setter the bare name value is the setter argument, so this.value is
                // needed to reach the field.
                this.value = value;
            }
        }
        private PackingContainer title;
        private PackingContainer value;
    }
}
