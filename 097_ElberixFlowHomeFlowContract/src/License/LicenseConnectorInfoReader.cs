/*
 * Lists every non-custom connector known to the XML connector provider as a LicenseConnectorInfo.
 * It copies each connector's species, type, assembly and display names, and marks the connector
 * licensed when its species appears in the given list.
 */
using Elberix.Connector.SpeciesInformation.XmlConfiguration;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public class LicenseConnectorInfoReader
    {
        /// <summary>
        /// Species matching uses List.Contains, so it is exact and case-sensitive.
        /// licenseConnectorSpecies must not be null whenever the provider returns at least one
        /// connector.
        /// </summary>
        public static List<LicenseConnectorInfo> GetConnectorLicenseInfos(IXmlConnectorInfoProvider xmlConnectorInfoProvider, List<string> licenseConnectorSpecies)
        {
            return xmlConnectorInfoProvider
                .GetAllNoneCustomXmlConnectorsInfo()
                .Select((Connector.SpeciesInformation.XmlConfiguration.XmlConnectorInfo xmlConnectorInfo) => new LicenseConnectorInfo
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
