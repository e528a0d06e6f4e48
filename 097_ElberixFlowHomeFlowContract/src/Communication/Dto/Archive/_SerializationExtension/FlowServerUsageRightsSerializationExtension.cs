/*
 * Upgrades archived Flow server usage rights from the version 1 shape to the current shape.
 * Version 1 names licensed connectors as a plain list of species strings. The current shape holds
 * one LicenseConnectorInfo per known connector, each with an IsLicensed flag.
 * MapFromPreviousVersion reads jObject through FlowServerUsageRightsVer1 and hands the result to
 * MapFromVersion1, which copies the Allow and NumberOf settings and builds the connector list from
 * a fixed table of species, type names and assembly names. The input list only decides the flags.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowServerUsageRightsArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    /// <summary>
    /// Keeps no state. Each call works only on its arguments and on the objects it creates.
    /// </summary>
    public static class FlowServerUsageRightsSerializationExtension
    {
        /// <summary>
        /// The version 1 object comes straight from FlowServerUsageRightsVer1.GetArchiveVersion,
        /// and its ConnectorSpecies may be null, which MapFromVersion1 allows for. The sap entry
        /// built there gets the non-DCOM type name. These entries are created directly as the
        /// current type, so the sap rename in LicenseConnectorInfoSerializationExtension does not
        /// touch them on this path.
        /// </summary>
        public static ZalsaZoSerializable MapFromPreviousVersion(this FlowServerUsageRights request, BcJObject jObject)
        {
            return MapFromVersion1(FlowServerUsageRightsVer1.GetArchiveVersion(jObject));
        }

        /// <summary>
        /// Builds the whole current object in one initializer. Any property of
        /// FlowServerUsageRights not named below gets whatever its declaration or constructor gives
        /// it, not a value from the archive. The Allow flags and NumberOf counts keep their version
        /// 1 values with no range checks; for example, NumberOfFullUsers of 0 stays 0.
        /// </summary>
        private static FlowServerUsageRights MapFromVersion1(FlowServerUsageRightsVer1 previous)
        {
            // A null species list would make each Contains call below throw
            // NullReferenceException. Swapping in an empty list instead leaves every table
            // connector unlicensed. The replacement is stored on previous itself, so the version 1
            // object is changed, not a copy.
            if (previous.ConnectorSpecies == null)
            {
                previous.ConnectorSpecies = new List<string>();
            }

            // Every call yields the same 24 connector entries in the same order: 23 from the
            // table, then CustomConnector. This holds whatever the archive listed. A species
            // string that no table entry names, such as "oracle", is dropped without error.
            // Duplicates in the version 1 list change nothing, because each entry only asks
            // whether its species is present. CustomConnector is always licensed and is given no
            // type or assembly name.
            return new FlowServerUsageRights()
            {
                AllowAndroidClient = previous.AllowAndroidClient,
                AllowBranding = previous.AllowBranding,
                AllowIosClient = previous.AllowIosClient,
                AllowOffline = previous.AllowOffline,
                AllowPortal = previous.AllowPortal,
                AllowWebClient = previous.AllowWebClient,
                AllowWindowsCeClient = previous.AllowWindowsCeClient,
                NumberOfAdministratorUsers = previous.NumberOfAdministratorUsers,
                NumberOfDesignerUsers = previous.NumberOfDesignerUsers,
                NumberOfFullUsers = previous.NumberOfFullUsers,
                NumberOfLimitedUserWorkflowGrants = previous.NumberOfLimitedUserWorkflowGrants,
                NumberOfMachineUsers = previous.NumberOfMachineUsers,
                NumberOfPortalUsers = previous.NumberOfPortalUsers,
                NumberOfTransactionUsers = previous.NumberOfTransactionUsers,
                LicenseConnectorInfos = new List<LicenseConnectorInfo>()
                {
                    new LicenseConnectorInfo
                    {
                        // Each entry tests its own species with Contains, which is an exact,
                        // case-sensitive string match. So "SAP" or " sap" in the archive does not
                        // license sap. Worked example: ConnectorSpecies of ["email", "ftp", "SAP"]
                        // gives IsLicensed true for email and ftp, false for sap and the other 20
                        // table entries, and true for CustomConnector. The species strings here
                        // must equal the ones version 1 wrote. ConnectorTypeName and
                        // ConnectorAssemblyName are fixed text and are not read from the archive.
                        Species = "database",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.DatabaseConnector",
                        ConnectorAssemblyName = "DatabaseConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("database")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "email",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.EmailConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.Email",
                        IsLicensed = previous.ConnectorSpecies.Contains("email")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "example",
                        ConnectorTypeName = "ElbeRix.Flow.ApiConnector.Example.ExampleConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.ApiConnector.Example",
                        IsLicensed = previous.ConnectorSpecies.Contains("example")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "ad",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.AD.ADConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.AD",
                        IsLicensed = previous.ConnectorSpecies.Contains("ad")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "filesystem",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.FileSystem.FileSystemConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.FileSystem",
                        IsLicensed = previous.ConnectorSpecies.Contains("filesystem")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "sharepoint",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.SharePoint.SharePointConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.SharePoint",
                        IsLicensed = previous.ConnectorSpecies.Contains("sharepoint")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "sap",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.SAP.SAPConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.SAP",
                        IsLicensed = previous.ConnectorSpecies.Contains("sap")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "weltador",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.WELTADORApplications.WELTADORApplicationsConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.WELTADORApplications",
                        IsLicensed = previous.ConnectorSpecies.Contains("weltador")
                    },
                     new LicenseConnectorInfo
                    {
                        Species = "m3",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.M3.M3Connector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.M3",
                        IsLicensed = previous.ConnectorSpecies.Contains("m3")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "nicelabel",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.NiceLabel.NiceLabelConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.NiceLabel",
                        IsLicensed = previous.ConnectorSpecies.Contains("nicelabel")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "generatetext",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.GenerateText.GenerateTextConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.GenerateText",
                        IsLicensed = previous.ConnectorSpecies.Contains("generatetext")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "maximo",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.Maximo.MaximoConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.Maximo",
                        IsLicensed = previous.ConnectorSpecies.Contains("maximo")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "maximogeneric",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.MaximoGeneric.MaximoGenericConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.MaximoGeneric",
                        IsLicensed = previous.ConnectorSpecies.Contains("maximogeneric")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "crm",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.Dynamics.CRM.CrmConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.Dynamics.CRM",
                        IsLicensed = previous.ConnectorSpecies.Contains("crm")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "websubmit",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.WebSubmit.WebSubmitConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.WebSubmit",
                        IsLicensed = previous.ConnectorSpecies.Contains("websubmit")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "primavera",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.Primavera.PrimaveraConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.Primavera",
                        IsLicensed = previous.ConnectorSpecies.Contains("primavera")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "google",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.Google.GoogleConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.Google",
                        IsLicensed = previous.ConnectorSpecies.Contains("google")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "xmlfile",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.XmlFileConnector.XmlFileConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.XmlFileConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("xmlfile")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "flow",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.Flow.FlowConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.FlowConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("flow")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "webservice",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.WebService.WebServiceConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.WebServiceConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("webservice")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "rest",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.Rest.RestConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.RestConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("rest")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "sftp",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.SFTP.SFTPConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.SFTPConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("sftp")
                    },
                    new LicenseConnectorInfo
                    {
                        Species = "ftp",
                        ConnectorTypeName = "ElbeRix.Flow.Connector.FTP.FTPConnector",
                        ConnectorAssemblyName = "ElbeRix.Flow.Connector.FTPConnector",
                        IsLicensed = previous.ConnectorSpecies.Contains("ftp")
                    },

                    new LicenseConnectorInfo
                    {
                        Species = "CustomConnector",
                        IsLicensed = true
                    }
                }
            };
        }
    }
}
