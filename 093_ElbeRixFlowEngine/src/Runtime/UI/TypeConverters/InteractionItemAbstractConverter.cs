/*
 * Reads and writes the base interaction data every item has: the template's Guid and, from version
 * 2 on, a hidden flag. FromJson reads the version tag and dispatches to a reader for that version.
 * ToJson always writes version 2.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    class InteractionItemAbstractConverter
    {
        /// <summary>
        /// Version 2 added the hidden-state property. Version 1 data is still read, and its hidden
        /// flag is set to false.
        /// </summary>
        private const int VERSION = 2;
        private const string TEMPLATE_ID_NAME = "t";
        /// <summary>
        /// This key is written on every save but read only for version 2 data.
        /// </summary>
        private const string HiddenStateName = "hs";

        /// <summary>
        /// For example, tag 1 gives a container with hidden set to false, tag 2 reads the stored
        /// flag, and any other tag throws ProgrammerSanityException.
        /// </summary>
        public InteractionItemContainer FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            return version switch
            {
                1 => FromJsonV1(reader, context),
                2 => FromJsonV2(reader, context),
                _ => throw new ProgrammerSanityException($"Unknown version {version}"),
            };
        }

        /// <summary>
        /// Version 1 stored only the template id, so the hidden flag is passed as false.
        /// </summary>
        InteractionItemContainer FromJsonV1(IJsonReader reader, PackingContext context)
        {
            return new InteractionItemContainer(reader.ReadGuidProperty(TEMPLATE_ID_NAME), false);
        }

        InteractionItemContainer FromJsonV2(IJsonReader reader, PackingContext context)
        {
            return new InteractionItemContainer(reader.ReadGuidProperty(TEMPLATE_ID_NAME), reader.ReadBoolProperty(HiddenStateName));
        }

        /// <summary>
        /// Only the template's Identity Guid is stored, not the template itself, and the readers
        /// rebuild the container from that Guid alone.
        /// </summary>
        public void ToJson(InteractionItem interactionItem, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(TEMPLATE_ID_NAME, interactionItem.Template.Identity);
            writer.WriteBoolProperty(HiddenStateName, interactionItem.Hidden);
        }
    }
}
