/*
 * Reads license usage files from a path or from signed data. It also returns the raw signed read
 * result or deserializes signed data into LicenseUsageFileSigned.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License.Interfaces
{
    public interface ILicenseUsageFileReader
    {
        LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromFilePath<TUsageRights>(string licenseUsageFilePath) where TUsageRights : UsageRights, new();
        LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromSignedData<TUsageRights>(string usageFileSignedData) where TUsageRights : UsageRights, new();

        LicenseFileReadResult ReadUsageFileSignedData(string licenseUsageFilePath);
        LicenseUsageFileSigned DeserializeUsageFileSignedData(string usageFileSignedData);
    }
}
