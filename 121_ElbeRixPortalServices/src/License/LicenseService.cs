/*
 * Decides whether the portal's license covers the running installation. IsValid builds a
 * LicenseDto describing what is running: the short product version, the caller's domain and host,
 * and all plugins from the plugin service. It then reads the licensed values from the file through
 * the metadata extractor and requires every injected validator to accept the pair. A missing
 * license file is reported as invalid rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.License;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.License.Validators;
using ElbeRix.LicenseClient;

namespace ElbeRix.Portal.Services.License
{
    public class LicenseService : ILicenseService
    {
        private readonly IEntityService<PluginBaseDto> _pluginService;
        private readonly IVersionService _versionService;
        private readonly ILicenseMetadataExtractor _licenseMetadataExtractor;
        /// <summary>
        /// Each validator receives the running state first and the licensed state second; if none
        /// are injected, All returns true.
        /// </summary>
        private readonly IEnumerable<ILicenseMetadataValidator<LicenseDto>> _validators;

        public LicenseService(
            IEntityService<PluginBaseDto> pluginService,
            IVersionService versionService,
            ILicenseMetadataExtractor licenseMetadataExtractor,
            IEnumerable<ILicenseMetadataValidator<LicenseDto>> validators)
        {
            if (pluginService == null)
                throw new ArgumentNullException(nameof(pluginService));
            if (versionService == null)
                throw new ArgumentNullException(nameof(versionService));
            if (licenseMetadataExtractor == null)
                throw new ArgumentNullException(nameof(licenseMetadataExtractor));
            if (validators == null)
                throw new ArgumentNullException(nameof(validators));
            _pluginService = pluginService;
            _versionService = versionService;
            _licenseMetadataExtractor = licenseMetadataExtractor;
            _validators = validators;
        }

        public bool IsValid(string licensePath, string domain, string host)
        {
            if (licensePath == null)
                throw new ArgumentNullException(nameof(licensePath));
            // host is not null-checked; only the path and the domain are required.
            if (domain == null)
                throw new ArgumentNullException(nameof(domain));

            try
            {
                var licenseBase = new LicenseDto
                {
                    Version = _versionService.GetShortVersion(),
                    Domain = domain,
                    Host = host,
                    Plugins = _pluginService.Get().ToList()
                };

                var license = _licenseMetadataExtractor.GetLicense(licensePath);

                // All stops at the first validator that returns false.
                return _validators.All(validator => validator.Validate(licenseBase, license));
            }
            catch (LicenseFileNotFoundException)
            {
                // Only LicenseFileNotFoundException becomes false; other exceptions from the
                // services, the extractor or the validators propagate.
                return false;
            }
        }
    }
}
