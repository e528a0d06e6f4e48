/*
 * Supplies the native and custom XML documents that connector descriptions are read from.
 */
using System.Xml.Linq;

namespace Elberix.Connector.SpeciesInformation.XmlConfiguration
{
    public interface IConnectorDocumentProvider
    {
        XDocument GetConnectorsDocument();
        XDocument GetCustomConnectorsDocument();
    }
}
