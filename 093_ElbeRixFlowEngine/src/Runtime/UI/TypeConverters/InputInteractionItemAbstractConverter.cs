/*
 * Handles the layer shared by input items, which the item converters call through ReadParent and
 * WriteParent. It adds its own version tag around a nested base interaction section, so an input
 * item's JSON holds two tagged parent layers.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class InputInteractionItemAbstractConverter
    {
        private const int VERSION = 1;

        /// <summary>
        /// Only version 1 is expected. The base interaction section is read inside it and wrapped
        /// in an InputInteractionItemContainer.
        /// </summary>
        public InputInteractionItemContainer FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            return new InputInteractionItemContainer(
                reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context)));
        }

        /// <summary>
        /// Writes its version tag and then the base interaction section, in the same order that
        /// FromJson reads them.
        /// </summary>
        public void ToJson(InputInteractionItem inputInteractionItem, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(inputInteractionItem, writer, context));
        }
    }
}
