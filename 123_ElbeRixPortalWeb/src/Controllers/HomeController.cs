/*
 * Serves the portal home page behind three ordered gates: a trailing-slash redirect, an existence
 * check and an up-to-date check, each returning its own result on failure.
 */
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.Portal;
using System;
using System.Web.Mvc;

namespace ElbeRix.Portal.Web.Controllers
{
    /// <summary>
    /// General controller.
    /// </summary>
    public class HomeController : BaseController
    {
        /// <summary>
        /// The Index action. HomePage.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/> instance of HomePage.</returns>       
        public ActionResult Index()
        {
            if (!Request.Path.EndsWith("/"))
            {
                // Permanent redirect to the same URL with a slash added before the query, e.g.
                // /portal?tab=2 becomes /portal/?tab=2.
                return RedirectPermanent(Request.Url.GetLeftPart(UriPartial.Path) + "/" + Request.Url.Query);
            }

            if (!portalService.Exists())
            {
                return View("InstallationError");
            }

            // Runs only once the portal is known to exist, so a missing portal shows
            // InstallationError rather than MigrationError.
            if (!versionService.IsPortalUpToDate())
            {
                return View("MigrationError");
            }

            return View();
        }

        private readonly IVersionService versionService;
        private readonly IPortalService portalService;

        public HomeController(INcLogger logger, IVersionService versionService, IPortalService portalService) : base(logger)
        {
            this.portalService = portalService ?? throw new ArgumentNullException("portalService");
            this.versionService = versionService ?? throw new ArgumentNullException("versionService");
        }
    }
}
