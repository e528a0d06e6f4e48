/*
 * Looks up one entry of a package's metadata dictionary. It returns an empty string when the
 * package or its dictionary is null, and "0" when the key is absent.
 */
namespace ElbeRix.Flow.Communication.DC.Extensions
{
  using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;

  public static class SharedApplicationPackageMetaDataExtensions
  {
    public static string GetMetaDataValue(this SharedApplicationPackageMetaData sharedApplicationPackageMetaData, string metaDataKey)
    {
      var metaDataDict = sharedApplicationPackageMetaData?.ApplicationMetaData;
      if (metaDataDict == null)
        return string.Empty;

      return metaDataDict.ContainsKey(metaDataKey)
        ? sharedApplicationPackageMetaData.ApplicationMetaData[metaDataKey]
        : "0";       
    }
  }
}
