/*
 * Packed camera input with a prompt string and a value held as a generic container, so the packed
 * type of the value is not fixed here.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedCameraInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        public PackingContainer Value
        {
            get;
            set;
        }
    }
}
