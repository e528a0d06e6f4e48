/*
 * Reads one entry from a package's application metadata dictionary, with different fallbacks for
 * missing data and for a missing key.
 */
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedApplicationPackageMetaDataExtensions
    {
        public static string GetMetaDataValue( this SharedApplicationPackageMetaData sharedApplicationPackageMetaData, string metaDataKey )
        {
            if (sharedApplicationPackageMetaData?.ApplicationMetaData == null) return string.Empty;
            // A null object or dictionary gives an empty string, but a missing key gives "0", so
            // callers can tell the two cases apart.
            return sharedApplicationPackageMetaData.ApplicationMetaData.ContainsKey( metaDataKey ) ? sharedApplicationPackageMetaData.ApplicationMetaData[metaDataKey] : "0";
        }
    }
}
