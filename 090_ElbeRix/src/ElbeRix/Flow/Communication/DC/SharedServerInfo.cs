/*
 * Describes a server to its clients as data: installation name, version, addresses, languages,
 * help contacts, Azure and OpenID settings, and feature flags. The four numbered version
 * properties hold no state of their own; they read and write through NcAssemblyVersion. That
 * object must therefore be non-null whenever they are used, and the constructor creates it.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedServerInfo
    {
        /// <summary>
        /// AzureClientId and AzureTenant start as empty strings rather than null. Other reference
        /// properties, such as Languages and OpenIdConfiguration, stay null until set.
        /// </summary>
        public SharedServerInfo()
        {
            AzureClientId = "";
            AzureTenant = "";
            NcAssemblyVersion = new SharedAssemblyVersion();
        }

        /// <summary>
        /// Maps to Major, and the setter replaces zero with 6. For example, setting 0 stores 6 and
        /// setting 7 stores 7, so Major cannot become zero through this property.
        /// </summary>
        public int VersionFirstPosition
        {
            get
            {
                return NcAssemblyVersion.Major;
            }
            set
            {
                NcAssemblyVersion.Major = value == 0 ? 6 : value;
            }
        }
        public int VersionSecondPosition
        {
            get
            {
                return NcAssemblyVersion.Minor;
            }
            set
            {
                NcAssemblyVersion.Minor = value;
            }
        }
        /// <summary>
        /// Reads and writes Revision, while VersionFourthPosition uses Build. Positions three and
        /// four therefore map to Revision and then Build.
        /// </summary>
        public int VersionThirdPosition
        {
            get
            {

                return NcAssemblyVersion.Revision;
            }
            set
            {
                NcAssemblyVersion.Revision = value;
            }
        }
        public int VersionFourthPosition
        {
            get
            {
                return NcAssemblyVersion.Build;
            }
            set
            {
                NcAssemblyVersion.Build = value;
            }
        }

        public string InstallationName { get; set; }

        /// <summary>
        /// Replacing this object changes what all four version properties return. If it is set to
        /// null, reading or writing any of them throws.
        /// </summary>
        public SharedAssemblyVersion NcAssemblyVersion { get; set; }

        public string ServerAddress { get; set; }
        
        public string WebAuthenticatorAddress { get; set; }

        public List<SharedLanguage> Languages { get; set; }
        
        public string HelpLink { get; set; }
        
        public string HelpLinkDescription { get; set; }

        public string HelpEmailAddress { get; set; }
        
        public string AzureClientId { get; set; }
        
        public string AzureTenant { get; set; }

        public bool AzureIncludeDomain { get; set; }

        /// <summary>
        /// The server's feature flags, comma separated.
        /// </summary>
        public string Features { get; set; }
        public SharedUltimateOpenIdConfiguration OpenIdConfiguration { get; set; }
    }
}
