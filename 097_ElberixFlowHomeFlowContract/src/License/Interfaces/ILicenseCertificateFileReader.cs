/*
 * Reads license certificates from a file path or from signed data already in memory. TUsageRights
 * must derive from UsageRights and have a parameterless constructor.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License.Interfaces
{
    public interface ILicenseCertificateFileReader
    {
        LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromFilePath<TUsageRights>(string licenseFilePath) where TUsageRights : UsageRights, new();
        LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromSignedData<TUsageRights>(string licenseFileSignedData) where TUsageRights : UsageRights, new();

        LicenseFileReadResult ReadLicenseSignedData(string licenseFilePath);
    }
}
