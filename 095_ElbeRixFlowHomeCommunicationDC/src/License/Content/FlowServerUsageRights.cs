/*
 * Holds version 2 usage rights for a Flow server license: user counts per category, session
 * limits, switches for clients and features, and lists of licensed connectors and apps. To read an
 * older archived object, GetFromPreviousVersion loads it as the version 1 archive type and hands
 * it to MapFromVersion1. That method turns the old flat list of connector species strings into
 * LicenseConnectorInfo entries. Each listed species becomes one entry with a fixed type name and
 * assembly name, and it is licensed only if the old list contained that species. A final custom
 * connector entry is licensed whatever the old list held.
 */
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
   /// <summary>
   /// The class is sealed, so nothing can extend it. It still derives from UsageRights and has a
   /// public parameterless constructor, so it meets the TUsageRights constraint of the generic
   /// license containers.
   /// </summary>
   public sealed class FlowServerUsageRights : UsageRights
   {
		 public FlowServerUsageRights()
		 {
			 // Version 2 is the layout that stores LicenseConnectorInfos. MapFromVersion1 rebuilds
			 // that list from the older species strings.
			 Version = 2;
			 // Starts as an empty list, so code can add connectors without checking for null.
			 // LicenseAppsInfos gets no such default and stays null until it is assigned.
			 LicenseConnectorInfos = new List<LicenseConnectorInfo>();
		 }

	   /// <summary>
	   /// Reads the archive as the version 1 archive class and maps it to a brand-new instance. The
	   /// current instance (this) is neither used nor changed.
	   /// </summary>
	   public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
	   {
		   return MapFromVersion1(Elberix.Flow.Home.Communication.DC.Archive.FlowServerUsageRightsArchive.FlowServerUsageRightsVer1.GetArchiveVersion(jObject));
	   }
		/// <summary>
		/// MapFromVersion1 copies each of the seven per-category user counts straight from the
		/// version 1 object.
		/// </summary>
		public int NumberOfTransactionUsers { get; set; }
		public int NumberOfFullUsers { get; set; }
		public int NumberOfMachineUsers { get; set; }
        public int NumberOfLimitedUserWorkflowGrants { get; set; }
        public int NumberOfPortalUsers { get; set; }
        public int NumberOfDesignerUsers { get; set; }
		public int NumberOfAdministratorUsers { get; set; }
		/// <summary>
		/// MapFromVersion1 sets neither this session limit, nor its window in minutes, nor
		/// HardStopUserLimit. An upgraded object therefore holds 0, 0 and false for them.
		/// </summary>
		public int MaxNumberOfConcurrentSessions { get; set; }
        public int TimePeriodMinutesConcurrentSessions { get; set; }
		public bool HardStopUserLimit { get; set; }
        /// <summary>
        /// After an upgrade from version 1, this holds the fixed list of entries built in
        /// MapFromVersion1 rather than the empty list from the constructor.
        /// </summary>
        public List<LicenseConnectorInfo> LicenseConnectorInfos { get; set; }
        /// <summary>
        /// Null after construction and after an upgrade from version 1. Code that reads it sees
        /// null unless the list was assigned or deserialized.
        /// </summary>
        public List<LicenseAppInfo> LicenseAppsInfos { get; set; }
		/// <summary>
		/// MapFromVersion1 copies every one of these switches except AllowUniversalWindowsClient,
		/// which stays false on an upgraded object.
		/// </summary>
		public bool AllowWebClient { get; set; }
		public bool AllowWindowsCeClient { get; set; }
		public bool AllowPortal { get; set; }
		public bool AllowAndroidClient { get; set; }
		public bool AllowIosClient { get; set; }
		public bool AllowUniversalWindowsClient { get; set; }
		public bool AllowOffline { get; set; }
		public bool AllowBranding { get; set; }

	   /// <summary>
	   /// Builds a fresh current object from a version 1 archive. For example, if the old species
	   /// list holds only "email" and "rest", the result has twenty-three named connector entries,
	   /// of which only email and rest are licensed. It also has the custom connector entry, which
	   /// is licensed in every case.
	   /// </summary>
	   private static FlowServerUsageRights MapFromVersion1(Elberix.Flow.Home.Communication.DC.Archive.FlowServerUsageRightsArchive.FlowServerUsageRightsVer1 previous)
	   {
		   // A null species list is replaced with an empty one, so the Contains calls below cannot
		   // throw. This writes into the archive object that was passed in. With the empty list,
		   // every named connector ends up unlicensed.
		   if (previous.ConnectorSpecies == null)
		   {
			   previous.ConnectorSpecies = new List<string>();
		   }

		   // The object initializer replaces the empty connector list made by the constructor, and
		   // it leaves the constructor's Version of 2 unchanged.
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
			   LicenseConnectorInfos = new List<LicenseConnectorInfo>
					{
						new LicenseConnectorInfo {
							// Species strings are matched with List.Contains, which compares
							// exactly and is case-sensitive, so an old entry "Database" would not
							// license this connector. None of the generated entries sets
							// DisplayName. The custom connector entry also has no type name or
							// assembly name.
							Species="database",
							ConnectorTypeName="ElbeRix.Flow.Connector.DatabaseConnector",
							ConnectorAssemblyName="DatabaseConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("database")},
						new LicenseConnectorInfo {
							Species="email",
							ConnectorTypeName="ElbeRix.Flow.Connector.EmailConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.Email",
							IsLicensed=previous.ConnectorSpecies.Contains("email")},
						new LicenseConnectorInfo {
							Species="example",
							ConnectorTypeName="ElbeRix.Flow.ApiConnector.Example.ExampleConnector",
							ConnectorAssemblyName="ElbeRix.Flow.ApiConnector.Example",
							IsLicensed=previous.ConnectorSpecies.Contains("example")},
						new LicenseConnectorInfo {
							Species="ad",
							ConnectorTypeName="ElbeRix.Flow.Connector.AD.ADConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.AD",
							IsLicensed=previous.ConnectorSpecies.Contains("ad")},
						new LicenseConnectorInfo {
							Species="filesystem",
							ConnectorTypeName="ElbeRix.Flow.Connector.FileSystem.FileSystemConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.FileSystem",
							IsLicensed=previous.ConnectorSpecies.Contains("filesystem")},
						new LicenseConnectorInfo {
							Species="sharepoint",
							ConnectorTypeName="ElbeRix.Flow.Connector.SharePoint.SharePointConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.SharePoint",
							IsLicensed=previous.ConnectorSpecies.Contains("sharepoint")},
						new LicenseConnectorInfo {
							Species="sap",
							ConnectorTypeName="ElbeRix.Flow.Connector.SAP.SAPConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.SAP",
							IsLicensed=previous.ConnectorSpecies.Contains("sap")},
						new LicenseConnectorInfo {
							Species="weltador",
							ConnectorTypeName="ElbeRix.Flow.Connector.WELTADORApplications.WELTADORApplicationsConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.WELTADORApplications",
							IsLicensed=previous.ConnectorSpecies.Contains("weltador")},
						new LicenseConnectorInfo {
							Species="m3",
							ConnectorTypeName="ElbeRix.Flow.Connector.M3.M3Connector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.M3",
							IsLicensed=previous.ConnectorSpecies.Contains("m3")},
						new LicenseConnectorInfo {
							Species="nicelabel",
							ConnectorTypeName="ElbeRix.Flow.Connector.NiceLabel.NiceLabelConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.NiceLabel",
							IsLicensed=previous.ConnectorSpecies.Contains("nicelabel")},
						new LicenseConnectorInfo {
							Species="generatetext",
							ConnectorTypeName="ElbeRix.Flow.Connector.GenerateText.GenerateTextConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.GenerateText",
							IsLicensed=previous.ConnectorSpecies.Contains("generatetext")},
						new LicenseConnectorInfo {
							Species="maximo",
							ConnectorTypeName="ElbeRix.Flow.Connector.Maximo.MaximoConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.Maximo",
							IsLicensed=previous.ConnectorSpecies.Contains("maximo")},
						new LicenseConnectorInfo {
							Species="maximogeneric",
							ConnectorTypeName="ElbeRix.Flow.Connector.MaximoGeneric.MaximoGenericConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.MaximoGeneric",
							IsLicensed=previous.ConnectorSpecies.Contains("maximogeneric")},
						new LicenseConnectorInfo {
							Species="crm",
							ConnectorTypeName="ElbeRix.Flow.Connector.Dynamics.CRM.CrmConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.Dynamics.CRM",
							IsLicensed=previous.ConnectorSpecies.Contains("crm")},
						new LicenseConnectorInfo {
							Species="websubmit",
							ConnectorTypeName="ElbeRix.Flow.Connector.WebSubmit.WebSubmitConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.WebSubmit",
							IsLicensed=previous.ConnectorSpecies.Contains("websubmit")},
						new LicenseConnectorInfo {
							Species="primavera",
							ConnectorTypeName="ElbeRix.Flow.Connector.Primavera.PrimaveraConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.Primavera",
							IsLicensed=previous.ConnectorSpecies.Contains("primavera")},
						new LicenseConnectorInfo {
							Species="google",
							ConnectorTypeName="ElbeRix.Flow.Connector.Google.GoogleConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.Google",
							IsLicensed=previous.ConnectorSpecies.Contains("google")},
						new LicenseConnectorInfo {
							Species="xmlfile",
							ConnectorTypeName="ElbeRix.Flow.Connector.XmlFileConnector.XmlFileConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.XmlFileConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("xmlfile")},
						new LicenseConnectorInfo {
							Species="flow",
							ConnectorTypeName="ElbeRix.Flow.Connector.Flow.FlowConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.FlowConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("flow")},
						new LicenseConnectorInfo {
							Species="webservice",
							ConnectorTypeName="ElbeRix.Flow.Connector.WebService.WebServiceConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.WebServiceConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("webservice")},
						new LicenseConnectorInfo {
							Species="rest",
							ConnectorTypeName="ElbeRix.Flow.Connector.Rest.RestConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.RestConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("rest")},
						new LicenseConnectorInfo {
							Species="sftp",
							ConnectorTypeName="ElbeRix.Flow.Connector.SFTP.SFTPConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.SFTPConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("sftp")},
						new LicenseConnectorInfo {
							Species="ftp",
							ConnectorTypeName="ElbeRix.Flow.Connector.FTP.FTPConnector",
							ConnectorAssemblyName="ElbeRix.Flow.Connector.FTPConnector",
							IsLicensed=previous.ConnectorSpecies.Contains("ftp")},
						// Custom connector licensing not supported before version 2, always return true
						new LicenseConnectorInfo {
							Species="CustomConnector",
							IsLicensed=true}
					}
		   };
	   }
	}
}
