/*
 * Holds a souvenir template's text container and its list of blurbs on a plain PackingContainer,
 * with pass-through properties.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserStepSouvenirTemplate : PackingContainer
    {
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
        /// Blurbs is an untyped PackedList, and this class does not check that its entries are
        /// blurb templates.
        /// </summary>
        public PackedList Blurbs
        {
            get
            {
                return this.blurbs;
            }
            set
            {
                this.blurbs = value;
            }
        }
        private PackingContainer text;
        private PackedList blurbs;
    }
}
