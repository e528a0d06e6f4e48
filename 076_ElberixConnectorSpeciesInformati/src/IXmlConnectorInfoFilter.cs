/*
 * Narrows a list of parsed connector descriptions and returns the list to use instead.
 */
using System.Collections.Generic;

namespace Elberix.Connector.SpeciesInformation.XmlConfiguration
{
    public interface IXmlConnectorInfoFilter
    {
        List<XmlConnectorInfo> FilterConnectors(List<XmlConnectorInfo> connectorInfos);
    }
}
