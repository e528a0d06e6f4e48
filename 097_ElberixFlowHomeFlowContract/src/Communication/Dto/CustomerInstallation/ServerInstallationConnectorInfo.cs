/*
 * Describes one connector of a server installation and travels inside the ConnectorInfos list of
 * the server installation info request. The constructor sets Version 1.
 */
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class ServerInstallationConnectorInfo : BcObject
    {
        public ServerInstallationConnectorInfo()
        {
            Version = 1;
        }

        public string ConnectorSpecies { get; set; }

        public string ConnectorDisplayName { get; set; }

        public string ConnectorName { get; set; }

        public bool ConnectorService { get; set; }

        /// <summary>
        /// Free-form string pairs for the connector, left null by the constructor until assigned.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }
    }
}
