/*
 * Serves the edit page only after three checks pass in turn: the portal exists, its version is
 * current, and the license is valid for this machine. The first check that fails picks an error
 * view and skips the checks after it. For example, a missing portal shows InstallationError
 * without the version or license services being called.
 */
using System.Net.NetworkInformation;
using System.Web.Mvc;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.License;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Web.Misc;

namespace ElbeRix.Portal.Web.Controllers.Mvc
{
    public class EditController : BaseController
    {
        private readonly ILicenseService _licenseService;
        private readonly IPortalService _portalService;
        private readonly IVersionService _versionService;

        public EditController(ILicenseService licenseService, IVersionService versionService, IPortalService portalService)
        {
            if (licenseService == null)
                throw new System.ArgumentNullException("licenseService");
            if (versionService == null)
                throw new System.ArgumentNullException("versionService");
            if (portalService == null)
                throw new System.ArgumentNullException("portalService");

            _licenseService = licenseService;
            _versionService = versionService;
            _portalService = portalService;
        }

        public ActionResult Index()
        {
            if (!_portalService.Exists())
            {
                return View("InstallationError");
            }

            // The required version is passed as a fixed string, so changing the requirement means
            // editing this literal.
            if (!_versionService.IsPortalUpToDate("5.11.5.0"))
            {
                return View("MigrationError");
            }

            // The license is checked against the configured license file path and this host's
            // domain and host names, read from the network properties.
            if (!_licenseService.IsValid(WebConfiguration.LicensePath, IPGlobalProperties.GetIPGlobalProperties().DomainName, IPGlobalProperties.GetIPGlobalProperties().HostName))
            {
                return View("LicenseError");
            }
            return View();
        }
    }
}
