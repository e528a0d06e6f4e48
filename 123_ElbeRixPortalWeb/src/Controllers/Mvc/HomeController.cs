using System;
using System.Net.NetworkInformation;
using System.Web;
using System.Web.Mvc;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.License;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Web.Misc;

namespace ElbeRix.Portal.Web.Controllers.Mvc
{
    /// <summary>
    /// HomeController with dependencies of type ILicenseService and IPortalService.
    /// </summary>
    public class HomeController : BaseController
    {
        private readonly ILicenseService _licenseService;
        private readonly IPortalService _portalService;
        private readonly IVersionService _versionService;
        /// <summary>
        /// Initializes a new instance of the <see cref="HomeController"/> class.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">The provided <paramref name="licenseService" /> is null.</exception>
        /// <exception cref="System.ArgumentNullException">The provided <paramref name="versionService" /> is null.</exception>
        /// <exception cref="System.ArgumentNullException">The provided <paramref name="portalService" /> is null.</exception>
        /// <param name="licenseService">The <see cref="ILicenseService"/>.</param>
        /// <param name="versionService">The <see cref="IVersionService"/>.</param>
        /// <param name="portalService">The <see cref="IPortalService"/></param>
        public HomeController(ILicenseService licenseService, IVersionService versionService, IPortalService portalService)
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

        /// <summary>
        /// Index view of the default HomeController.
        /// </summary>
        public ActionResult Index()
        {
            // A portal that does not exist is reported before any version or license check is
            // attempted.
            if (!_portalService.Exists())
            {
                return View("InstallationError");
            }

            // Same version literal as EditController; both must change together when a migration
            // raises the required version.
            if (!_versionService.IsPortalUpToDate("5.11.5.0"))
            {
                return View("MigrationError");
            }

            // Domain and host names come from the machine's network properties, so the same
            // license file can pass on one host and fail on another.
            if (!_licenseService.IsValid(WebConfiguration.LicensePath, IPGlobalProperties.GetIPGlobalProperties().DomainName, IPGlobalProperties.GetIPGlobalProperties().HostName))
            {
                return View("LicenseError");
            }

            // Reached only when all three checks succeed.
            return View();
        }
    }
}
