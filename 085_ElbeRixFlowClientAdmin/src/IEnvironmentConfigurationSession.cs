/*
 * Declares awaitable calls for environment settings: languages, licence checks, reading licence
 * files and replacing one from signed data, and home information. It extends
 * ICustomerExtendedInfoProvider, so implementers also supply customer extended info.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;

namespace ElbeRix.Flow.Client.Admin
{
  public interface IEnvironmentConfigurationSession : ICustomerExtendedInfoProvider
  {
    Task<List<SharedLanguage>> GetLanguages();

    Task<bool?> SaveLanguage(SharedLanguage language);

    /// <summary>
    /// Removes by language code alone, while SaveLanguage takes the whole object.
    /// </summary>
    Task<bool?> RemoveLanguage(string code);

    Task<List<SharedLicenseViolation>> CheckLicense();

    Task<SharedLicenseInfo> GetLicenceInfo();

    Task<SharedLicenseFilesReadResult> GetLicenceFiles();

    Task<bool?> UpdateLicenceFile(string licenseFileSignedData);

    Task<SharedFlowHomeInfo> GetFlowHomeInfo();
  }
}
