/*
 * Declares lookup of one connector description by species, which may yield null, and two listings
 * of connector descriptions.
 */
using System.Collections.Generic;

namespace Elberix.Connector.SpeciesInformation.XmlConfiguration
{
    public interface IXmlConnectorInfoProvider
    {
        XmlConnectorInfo GetXmlConnectorInfoOrNull(string connectorSpecies);
        IEnumerable<XmlConnectorInfo> GetAllXmlConnectorsInfo();
        IEnumerable<XmlConnectorInfo> GetAllNoneCustomXmlConnectorsInfo();
    }
}
