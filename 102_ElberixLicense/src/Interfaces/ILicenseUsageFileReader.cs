/*
 * Contract for loading a signed license usage file from a path or from signed text, with the raw
 * file read and the envelope deserialization also exposed for callers that need those stages
 * alone.
 */
using Elberix.Flow.Home.Common.License;
using ElbeRix.Flow.Home.Communication.DC.License.Content;

namespace Elberix.License.Interfaces
{
    public interface ILicenseUsageFileReader
    {
        LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromFilePath<TUsageRights>(string licenseUsageFilePath)
             where TUsageRights : UsageRights, new();
        LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromSignedData<TUsageRights>(string usageFileSignedData)
           where TUsageRights : UsageRights, new();
        LicenseFileReadResult ReadUsageFileSignedData(string licenseUsageFilePath);
        LicenseUsageFileSigned DeserializeUsageFileSignedData(string usageFileSignedData);
    }
}
