/*
 * Describes a task sent to a named connector: an identity, an XML command element, a connector
 * instance name and a target variable name. Pack turns it into a PackedConnectorTask, and Unpack
 * turns it back through the private constructor.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Packed;

namespace ElbeRix.Flow.Engine.Model.Machine
{
	public class ConnectorTask : ICanBePacked
	{
		public ConnectorTask(string identity, XElement commandElement, string connectorInstanceName, string targetVariableName)
		{
			Identity = identity;
			CommandElement = commandElement;
			ConnectorInstanceName = connectorInstanceName;
			TargetVariableName = targetVariableName;
		}

		public XElement CommandElement { get; private set; }
		/// <summary>
		/// This is the only property with a public setter, so it can change after construction, and
		/// Pack writes whatever value it holds at that moment.
		/// </summary>
		public string ConnectorInstanceName { get; set; }
		public string Identity { get; private set; }
		public IEnumerable<string> GetNamesOfUsedVariables()
		{
			yield break;
		}

		public string TargetVariableName { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedConnectorTask
			{
				Identity = Identity,
				CommandElement = CommandElement?.ToString(),
				ConnectorInstanceName = ConnectorInstanceName,
				TargetVariableName = TargetVariableName
			};
		}

		public static ConnectorTask Unpack(PackedConnectorTask packed, PackingContext packingContext)
		{
			return new ConnectorTask(packed, packingContext);
		}

		private ConnectorTask(PackedConnectorTask packed, PackingContext context)
		{
			Identity = packed.Identity;
			// The command travels as XML text: Pack writes it with ToString and this line parses
			// it back. A null element stays null in both directions.
			CommandElement = (packed.CommandElement != null) ? XElement.Parse(packed.CommandElement) : null;
			ConnectorInstanceName = packed.ConnectorInstanceName;
			TargetVariableName = packed.TargetVariableName;
		}
	}
}
