/*
 * Converts license connector entries between the current type and the two archived shapes. Reading
 * goes through LicenseConnectorInfoVer2, which falls back to LicenseConnectorInfoVer1, and then
 * renames the sap connector type. Writing to version 1 or 2 puts back the non-DCOM sap name. So
 * the DCOM type name exists only in the current version.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.LicenseConnectorInfoArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class LicenseConnectorInfoSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this LicenseConnectorInfo connectorInfo, BcJObject jObject)
        {
            LicenseConnectorInfoVer2 previous = LicenseConnectorInfoVer2.GetArchiveVersion(jObject);

            // Handle SAP move to SAP.DCOM connector
            string connectorTypeName = previous.Species == "sap" ? "ElbeRix.Flow.Connector.SAP.DCOM.SAPConnector" : previous.ConnectorTypeName;

            // Only the type name depends on Species. Species "sap" comes out as the DCOM type
            // whatever type name was stored, while "SAP" keeps its stored name, because the match
            // is case-sensitive.
            return new LicenseConnectorInfo()
            {
                Species = previous.Species,
                ConnectorTypeName = connectorTypeName,
                ConnectorAssemblyName = previous.ConnectorAssemblyName,
                IsLicensed = previous.IsLicensed
            };
        }

        /// <summary>
        /// Both old shapes get the same fixed sap type name. A sap entry read and written back
        /// therefore ends with that name, not whatever name it first held.
        /// </summary>
        public static object MapToPreviousVersion(this LicenseConnectorInfo connectorInfo, int version)
        {
            switch (version)
            {
                case 1:
                    // IsCustom is not set here, so it keeps its default of false.
                    return new LicenseConnectorInfoVer1()
                    {
                        Species = connectorInfo.Species,
                        TypeName = connectorInfo.Species == "sap" ? "ElbeRix.Flow.Connector.SAP.SAPConnector" : connectorInfo.ConnectorTypeName,
                        AssemblyName = connectorInfo.ConnectorAssemblyName,
                        IsLicensed = connectorInfo.IsLicensed
                    };

                case 2:
                    return new LicenseConnectorInfoVer2()
                    {
                        Species = connectorInfo.Species,
                        ConnectorTypeName = connectorInfo.Species == "sap" ? "ElbeRix.Flow.Connector.SAP.SAPConnector" : connectorInfo.ConnectorTypeName,
                        ConnectorAssemblyName = connectorInfo.ConnectorAssemblyName,
                        IsLicensed = connectorInfo.IsLicensed
                    };

                // Any version other than 1 or 2 throws NotSupportedException.
                default:
                    throw new NotSupportedException($"LicenseConnectorInfo serialization - unable to find version {version}");
            }
        }
    }
}
