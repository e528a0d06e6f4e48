/*
 * Extension methods that map LicenseConnectorInfo to and from its archived shapes.
 * MapFromPreviousVersion builds a current object from a version 2 JSON object.
 * MapToPreviousVersion writes a version 1 or 2 archive object and throws for any other version.
 * Both rewrite the connector type name when Species is exactly "sap", and they rewrite it to
 * different strings.
 */
using System;
using Elberix.Flow.Home.Communication.DC.Archive;
using Elberix.Flow.Home.Communication.DC.Archive.LicenseConnectorInfoArchive;
using ElbeRix.Flow.Home.Communication.DC.License.Content;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC._SerializationExtension
{
    public static class LicenseConnectorInfoSerializationExtension
    {
        /// <summary>
        /// The connectorInfo argument is only the extension target; every value comes from the
        /// archive read out of jObject.
        /// </summary>
        public static ZalsaZoSerializable MapFromPreviousVersion(this LicenseConnectorInfo connectorInfo, BcJObject jObject)
        {
            var archive = LicenseConnectorInfoVer2.GetArchiveVersion(jObject);
            // For Species "sap" the archived type name is replaced with the DCOM connector name;
            // any other species, including "SAP" in a different case, keeps the archived name.
            return new LicenseConnectorInfo
            {
                // Backward compatibility: Override old values due to the namespace change to directo use of assembly qualified name to the new struture.
                Species = archive.Species,
                ConnectorTypeName = archive.Species == "sap" ? "ElbeRix.Flow.Connector.SAP.DCOM.SAPConnector" : archive.ConnectorTypeName,
                ConnectorAssemblyName = archive.ConnectorAssemblyName,
                IsLicensed = archive.IsLicensed
            };
        }

        public static Object MapToPreviousVersion(this LicenseConnectorInfo connectorInfo, int version)
        {
            switch (version)
            {
                // Version 1 uses TypeName and AssemblyName where version 2 uses Connector-prefixed
                // names; both write the non-DCOM name for "sap".
                case 1:
                    return new LicenseConnectorInfoVer1
                    {
                        Species = connectorInfo.Species,
                        TypeName = connectorInfo.Species == "sap" ? "ElbeRix.Flow.Connector.SAP.SAPConnector" : connectorInfo.ConnectorTypeName,
                        AssemblyName = connectorInfo.ConnectorAssemblyName,
                        IsLicensed = connectorInfo.IsLicensed
                    };
                case 2:
                    return new LicenseConnectorInfoVer2
                    {
                        Species = connectorInfo.Species,
                        ConnectorTypeName = connectorInfo.Species == "sap" ? "ElbeRix.Flow.Connector.SAP.SAPConnector" : connectorInfo.ConnectorTypeName,
                        ConnectorAssemblyName = connectorInfo.ConnectorAssemblyName,
                        IsLicensed = connectorInfo.IsLicensed
                    };

                default:
                    throw new NotSupportedException($"LicenseConnectorInfo serialization - unable to find version {version}");
            }
        }
    }
}
