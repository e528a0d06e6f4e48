/*
 * Holds the packed settings of a file box input item, with a single prompt container behind a
 * pass-through property.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedFileBoxItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackingContainer prompt;

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }
    }
}
