/*
 * Runs the installation executor on each request to Index, then renders the Installation view. An
 * exception from Execute is caught by BaseController, logged, and shown as the shared error view.
 */
using System;
using System.Web.Mvc;
using ElbeRix.Portal.MigrationEngine.Installation;

namespace ElbeRix.Portal.Web.Controllers.Mvc
{
	public class InstallationController : BaseController
	{
		private readonly IInstallationExecutor _installationExecutor;

		public InstallationController(IInstallationExecutor installationExecutor)
		{
			if (installationExecutor == null)
			{
				throw new ArgumentNullException(nameof(installationExecutor));
			}

			_installationExecutor = installationExecutor;
		}

		public ActionResult Index()
		{
			_installationExecutor.Execute();
			return View("Installation");
		}
	}
}
