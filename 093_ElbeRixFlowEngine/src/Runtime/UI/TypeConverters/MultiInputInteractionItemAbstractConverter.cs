/*
 * Handles the MultiInputInteractionItem level of the item hierarchy, which adds a version tag but
 * no fields of its own. FromJson wraps the InteractionItem container read from the parent section
 * in a MultiInputInteractionItemContainer. ToJson writes the same item's base fields through
 * InteractionItemAbstractConverter.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class MultiInputInteractionItemAbstractConverter
    {
        private const int VERSION = 1;

        public MultiInputInteractionItemContainer FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            return new MultiInputInteractionItemContainer(
                       reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))
                   );
        }

        public void ToJson(MultiInputInteractionItem multiInputInteractionItem, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(multiInputInteractionItem, writer, context));
        }
    }
}
