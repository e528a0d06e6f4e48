/*
 * Holds an older version of the server info: installation name, languages, help link and email,
 * translations XML, server address and version data. Languages and the assembly version use the
 * two small classes below. The static GetFromPreviousVersion method rebuilds an instance from an
 * archived JSON object through BcSerializer.DeserializeArchive. All members are plain settable
 * values with no logic tying them together.
 */
using System.Collections.Generic;

using ElbeRix.Framework.Json.BackwordCompatibility;

namespace ElbeRix.Flow.Communication.DC.Archive.SharedServerInfo
{
    /// <summary>
    /// Backward compatibility
    /// </summary>
    public class SharedServerInfoVer1
    {
        private string _installationName;
        /// <summary>
        /// Null until assigned or filled by deserialization.
        /// </summary>
        private List<SharedServerInfoVer1SharedLanguageEquivalent> _languages;
        private string _helpLink;
        private string _helpLinkDescription;
        private string _helpEmailAddress;
        private string _translationsXml;
        private string _serverAddress;
        /// <summary>
        /// Uses a plain class with settable major, minor, build and revision numbers.
        /// </summary>
        private SharedServerInfoVer1NcAssemblyVersionEquivalent _ncAssemblyVersion;
        private string _version;
        private int _versionFirstPosition;
        private int _versionSecondPosition;
        private int _versionThirdPosition;
        private int _versionFourthPosition;

        public string InstallationName { get { return _installationName; } set { _installationName = value; } }
        public List<SharedServerInfoVer1SharedLanguageEquivalent> Languages { get { return _languages; } set { _languages = value; } }
        public string HelpLink { get { return _helpLink; } set { _helpLink = value; } }
        public string HelpLinkDescription { get { return _helpLinkDescription; } set { _helpLinkDescription = value; } }
        public string HelpEmailAddress { get { return _helpEmailAddress; } set { _helpEmailAddress = value; } }
        public string TranslationsXml { get { return _translationsXml; } set { _translationsXml = value; } }
        public string ServerAddress { get { return _serverAddress; } set { _serverAddress = value; } }
        public SharedServerInfoVer1NcAssemblyVersionEquivalent NcAssemblyVersion { get { return _ncAssemblyVersion; } set { _ncAssemblyVersion = value; } }
        public string Version { get { return _version; } set { _version = value; } }
        public int VersionFirstPosition { get { return _versionFirstPosition; } set { _versionFirstPosition = value; } }
        public int VersionSecondPosition { get { return _versionSecondPosition; } set { _versionSecondPosition = value; } }
        public int VersionThirdPosition { get { return _versionThirdPosition; } set { _versionThirdPosition = value; } }
        public int VersionFourthPosition { get { return _versionFourthPosition; } set { _versionFourthPosition = value; } }

        #region IArchiverOldVersion

        /// <summary>
        /// Delegates all mapping from the JSON object to BcSerializer.DeserializeArchive.
        /// </summary>
        public static SharedServerInfoVer1 GetFromPreviousVersion(BcJObject jObject)
        {
            return BcSerializer.DeserializeArchive<SharedServerInfoVer1>(jObject);
        }

        #endregion
    }

    /// <summary>
    /// Pairs a language code with its name for the Languages list.
    /// </summary>
    public class SharedServerInfoVer1SharedLanguageEquivalent
    {
        private string _code;
        private string _name;

        public string Code { get { return _code; } set { _code = value; } }
        public string Name { get { return _name; } set { _name = value; } }
    }

    /// <summary>
    /// Keeps the four version numbers as settable ints. Each is zero until set, and no range is
    /// enforced.
    /// </summary>
    public class SharedServerInfoVer1NcAssemblyVersionEquivalent
    {
        private int _major;
        private int _minor;
        private int _build;
        private int _revision;

        public int Major { get { return _major; } set { _major = value; } }
        public int Minor { get { return _minor; } set { _minor = value; } }
        public int Build { get { return _build; } set { _build = value; } }
        public int Revision { get { return _revision; } set { _revision = value; } }
    }
}
