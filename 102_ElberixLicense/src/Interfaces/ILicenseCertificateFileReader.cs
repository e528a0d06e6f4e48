/*
 * Contract for loading a signed license certificate, either from a file path or from signed text
 * already in memory, plus the raw file read that yields either that text or a read error.
 */
using Elberix.Flow.Home.Common.License;
using ElbeRix.Flow.Home.Communication.DC.License.Content;

namespace Elberix.License.Interfaces
{
    public interface ILicenseCertificateFileReader
    {
        LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromFilePath<TUsageRights>(string licenseFilePath)
            where TUsageRights : UsageRights, new();
        LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromSignedData<TUsageRights>(string licenseFileSignedData)
            where TUsageRights : UsageRights, new();
        LicenseFileReadResult ReadLicenseSignedData(string licenseFilePath);
    }
}
