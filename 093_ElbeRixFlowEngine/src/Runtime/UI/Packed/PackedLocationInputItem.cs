/*
 * Packed location input with a value string and a prompt, plus a failure text and a flag for
 * whether failure is allowed.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedLocationInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Value
        {
            get;
            set;
        }

        public PackedString Prompt
        {
            get;
            set;
        }

        public PackedString FailureText
        {
            get;
            set;
        }

        public PackedBoolean AllowFailure
        {
            get;
            set;
        }
    }
}
