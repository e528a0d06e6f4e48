/*
 * Packed counterpart of ConnectorTask: four strings, with the command element held as XML text
 * that ConnectorTask.Unpack parses back.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedConnectorTask : PackingContainer
    {
        public PackedString Identity { get; set; }

        public PackedString CommandElement { get; set; }

        public PackedString ConnectorInstanceName { get; set; }

        public PackedString TargetVariableName { get; set; }
    }
}
