/*
 * Accepts a license whose version followed by a dot starts the running version, e.g. licensed 3.2
 * against running 3.2.7; an empty version on either side fails.
 */
using ElbeRix.Portal.DTO.License;

namespace ElbeRix.Portal.Services.License.Validators
{
    public class LicenseVersionValidator : ILicenseMetadataValidator<LicenseDto>
    {
		public bool Validate(LicenseDto licenseBaseDto, LicenseDto licenseDto)
        {
            if (string.IsNullOrEmpty(licenseBaseDto.Version) ||
                string.IsNullOrEmpty(licenseDto.Version))
                return false;
            return
                licenseBaseDto.Version.StartsWith($"{licenseDto.Version}.");
        }
    }
}
