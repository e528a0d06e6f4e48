using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    /// <summary>
    ///     This packed item template is used as the start of all packed item templates
    ///     (screen layout items);  it points to the identity of the item being templated.
    /// </summary>
    public class PackedInteractionItemTemplate : PackingContainer
    {
        /// <summary>
        /// The base of every item template; the input and display templates above all reach it
        /// through PackingContainer&lt;T&gt;.
        /// </summary>
        private PackedString identity;
        /// <summary>
        /// Names the pseudogrid layout row where the item is placed.
        /// </summary>
        private PackedString layoutRow;

        /// <summary>
        ///     The identity of the item, which also has to match the name of the output variable for input
        ///     items
        /// </summary>
        public PackedString Identity
        {
            get => identity;
            set => identity = value;
        }

        /// <summary>
        ///     The name of the layout grid row (pseudogrid layout)
        /// </summary>
        public PackedString LayoutRow
        {
            get => layoutRow;
            set => layoutRow = value;
        }
    }
}
