/*
 * Accepts a license whose domain equals the running domain or whose host equals the running host;
 * a license naming neither is rejected.
 */
using ElbeRix.Portal.DTO.License;

namespace ElbeRix.Portal.Services.License.Validators
{
    public class LicenseDomainHostValidator : ILicenseMetadataValidator<LicenseDto>
    {
        public bool Validate(LicenseDto licenseBaseDto, LicenseDto licenseDto)
        {
            if (string.IsNullOrEmpty(licenseDto.Domain) && string.IsNullOrEmpty(licenseDto.Host))
                return false;
            return licenseDto.Domain == licenseBaseDto.Domain ||
                   licenseDto.Host == licenseBaseDto.Host;
        }
    }
}
