/*
 * Holds the packed settings of a camera input item, with a single prompt container that is stored
 * and returned unchanged.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedCameraInputItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackingContainer prompt;

        public PackingContainer Prompt
        {
            get => prompt;
            set => prompt = value;
        }
    }
}
