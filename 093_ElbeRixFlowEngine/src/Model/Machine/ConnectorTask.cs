/*
 * Holds a connector command as an XML element together with a connector instance name and a target
 * variable name, and converts it to and from PackedConnectorTask. Pack stores the element as its
 * XML text, and Unpack goes through the private constructor, which parses that text back, so a
 * null element comes back as null. ConnectorInstanceName can be changed in place through its
 * public setter or copied through WithConnectorInstanceName.
 */
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Machine
{
    public class ConnectorTask : ICanBePacked, ITypeConvertable
    {
        public ConnectorTask(string identity, XElement commandElement, string connectorInstanceName, string targetVariableName)
		{
            Identity = identity;
            CommandElement = commandElement;
            ConnectorInstanceName = connectorInstanceName;
            TargetVariableName = targetVariableName;
		}

        public XElement CommandElement { get; private set; }

        public string ConnectorInstanceName { get; set; }

        public string Identity { get; private set; }

        public string TargetVariableName { get; private set; }

        /// <summary>
        /// Returns a new task and leaves this one unchanged; the copy holds the same XElement
        /// object, so edits to the element show up in both tasks.
        /// </summary>
        public ConnectorTask WithConnectorInstanceName(string newName) => new ConnectorTask(Identity, CommandElement, newName, TargetVariableName);

        /// <summary>
        /// The packing context is not used; a null CommandElement packs as null rather than as
        /// empty text.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) => new PackedConnectorTask
        {
            Identity = Identity,
            CommandElement = CommandElement?.ToString(),
            ConnectorInstanceName = ConnectorInstanceName,
            TargetVariableName = TargetVariableName
        };

        public static ConnectorTask Unpack(PackedConnectorTask packed, PackingContext packingContext)
        {
            return new ConnectorTask(packed, packingContext);
        }

        private ConnectorTask(PackedConnectorTask packed, PackingContext context)
        {
            Identity = packed.Identity;
            // Text that is not valid XML throws during parsing.
            CommandElement = packed.CommandElement != null ? XElement.Parse(packed.CommandElement) : null;
            ConnectorInstanceName = packed.ConnectorInstanceName;
            TargetVariableName = packed.TargetVariableName;
        }
    }
}
