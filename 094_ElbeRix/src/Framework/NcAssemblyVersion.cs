/*
 * Holds the four parts of a version number. It formats them as a dotted string or converts them to
 * System.Version.
 */
namespace ElbeRix.Framework
{
    public class NcAssemblyVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }

        public string VersionInfo
        {
            get { return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision); }
        }

        public System.Version ToVersion()
        {
            // System.Version throws ArgumentOutOfRangeException if any part is negative.
            return new System.Version(Major, Minor, Build, Revision);
        }
    }
}
