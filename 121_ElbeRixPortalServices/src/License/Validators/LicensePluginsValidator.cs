/*
 * Accepts a license only when every running plugin appears in it with the same code, compared
 * case-insensitively, and with a licensed version that is a prefix of the running version followed
 * by a dot. A null or empty plugin list on either side fails.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DTO.License;
using ElbeRix.Portal.Misc;
using ElbeRix.Portal.Misc.Extensions;

namespace ElbeRix.Portal.Services.License.Validators
{
    public class LicensePluginsValidator : ILicenseMetadataValidator<LicenseDto>
    {
        public bool Validate(LicenseDto licenseBaseDto, LicenseDto licenseDto)
        {
            if (licenseBaseDto.Plugins.IsNullOrEmpty() || licenseDto.Plugins.IsNullOrEmpty())
                return false;
            // For example licensed 2.1 covers running 2.1.5, but not 2.10.0 and not a bare 2.1.
            return licenseBaseDto.Plugins.All(
                pluginBaseDto => licenseDto.Plugins.Exists(x => x.Code.Equals(pluginBaseDto.Code,
                    StringComparison.InvariantCultureIgnoreCase)
                                                                &&
                                                                pluginBaseDto.Version.StartsWith(
                                                                    $"{x.Version}.")));
        }
    }
}
