using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Connector
{
    /// <summary>
    /// A connector loaded by an application: it is initialized from its global configuration and
    /// then executes commands configured for it.
    /// </summary>
    public interface IConnector
    {
        /// <summary>
        /// The namespace of the configuration elements written for this connector.
        /// </summary>
        XNamespace Namespace { get; }

        void InitFromConfiguration(XElement globalConfigurationEl, string workingDirectory);

        ConnectorOutput ExecuteCommand(XElement commandConfigurationEl, ConnectorInput input, ICommandInventory commandInventory);

        CommandMetadata GetCommandMetadata(XElement commandConfigurationEl, IDictionary<string, string> messageHeaders);
    }
}
