/*
 * Holds server-wide settings: installation name, addresses, languages, help contacts,
 * translations, Azure sign-in values, a feature string and an assembly version. An instance is
 * marked as the second shape of this data, and GetFromPreviousVersion rebuilds one from
 * first-shape JSON. It reads that JSON through the archived version-1 type, maps the shared fields
 * across, and fills fields that shape lacks with fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Coding.FeatureFlags;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;
using ElbeRix.Framework.Json.BackwordCompatibility;
namespace ElbeRix.Flow.Communication.DC
{
	
	public class SharedServerInfo : BcObject
	{
		public SharedServerInfo()
			: base()
		{
			// Marks new instances as the second shape; data in the first shape reaches this class
			// through GetFromPreviousVersion.
			this.Version = 2;
		}
		
		public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
		{
			Archive.SharedServerInfo.SharedServerInfoVer1 sharedServerInfoVer = Archive.SharedServerInfo.SharedServerInfoVer1.GetFromPreviousVersion(jObject);
			// If the version-1 data has a structured version, its four parts are copied. Otherwise
			// the version is built from the four position fields, and Major becomes 6 when the
			// first position is 0; for example, positions 0, 2, 1, 5 give 6.2.1.5.
			NcAssemblyVersion ncAssemblyVersion = ((sharedServerInfoVer.NcAssemblyVersion != null) ? new NcAssemblyVersion
			{
				Major = sharedServerInfoVer.NcAssemblyVersion.Major,
				Minor = sharedServerInfoVer.NcAssemblyVersion.Minor,
				Build = sharedServerInfoVer.NcAssemblyVersion.Build,
				Revision = sharedServerInfoVer.NcAssemblyVersion.Revision
			} : new NcAssemblyVersion
			{
				Major = ((sharedServerInfoVer.VersionFirstPosition != 0) ? sharedServerInfoVer.VersionFirstPosition : 6),
				Minor = sharedServerInfoVer.VersionSecondPosition,
				Build = sharedServerInfoVer.VersionThirdPosition,
				Revision = sharedServerInfoVer.VersionFourthPosition
			});
			// Languages must be non-null in the version-1 data, because Select is called on it
			// directly. WebAuthenticatorAddress becomes null, both Azure fields become empty,
			// AzureIncludeDomain keeps its default of false, and Features is set to the string
			// form of FeatureSet.Local.
			return new SharedServerInfo
			{
				InstallationName = sharedServerInfoVer.InstallationName,
				ServerAddress = sharedServerInfoVer.ServerAddress,
				WebAuthenticatorAddress = null,
				Languages = sharedServerInfoVer.Languages.Select((Archive.SharedServerInfo.SharedServerInfoVer1SharedLanguageEquivalent l) => new SharedLanguage
				{
					Name = l.Name,
					Code = l.Code
				}).ToList<SharedLanguage>(),
				HelpLink = sharedServerInfoVer.HelpLink,
				HelpLinkDescription = sharedServerInfoVer.HelpLinkDescription,
				HelpEmailAddress = sharedServerInfoVer.HelpEmailAddress,
				TranslationsXml = sharedServerInfoVer.TranslationsXml,
				NcAssemblyVersion = ncAssemblyVersion,
				AzureClientId = "",
				AzureTenant = "",
				Features = FeatureSet.Local.ToString()
			};
		}

        public string ServerAddress { get; set; }
        
        public string WebAuthenticatorAddress { get; set; }

        public List<SharedLanguage> Languages { get; set; }

        public string HelpLink { get; set; }

        public string HelpLinkDescription { get; set; }

        public string HelpEmailAddress { get; set; }

        public string AzureClientId { get; set; }

        public string AzureTenant { get; set; }

        public bool AzureIncludeDomain { get; set; }
        
        public string TranslationsXml { get; set; }

        public string Features { get; set; }
        
        public string InstallationName { get; set; }

        public NcAssemblyVersion NcAssemblyVersion { get; set; }
    }
}
