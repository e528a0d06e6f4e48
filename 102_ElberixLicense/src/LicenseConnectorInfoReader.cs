/*
 * Builds one LicenseConnectorInfo for each non-custom XML connector known to the provider, copying
 * its descriptive fields and marking it licensed when its species is in the given list.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.SpeciesInformation.XmlConfiguration;
using ElbeRix.Flow.Home.Communication.DC.License.Content;

namespace Elberix.License
{
    public class LicenseConnectorInfoReader
    {
        public static List<LicenseConnectorInfo> GetConnectorLicenseInfos(IXmlConnectorInfoProvider xmlConnectorInfoProvider,
            List<string> licenseConnectorSpecies)
        {
            return xmlConnectorInfoProvider.GetAllNoneCustomXmlConnectorsInfo()
                .Select(xmlConnectorInfo => new LicenseConnectorInfo
                {
                    Species = xmlConnectorInfo.Species,
                    ConnectorTypeName = xmlConnectorInfo.TypeName,
                    ConnectorAssemblyName = xmlConnectorInfo.AssemblyName,
                    IsLicensed = licenseConnectorSpecies.Contains(xmlConnectorInfo.Species),
                    DisplayName = xmlConnectorInfo.DisplayName
                })
                .ToList();
        }
    }
}
