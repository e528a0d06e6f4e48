/*
 * Runs the migration executor on each request to Index, then renders the Migration view. Failures
 * are logged by BaseController and shown as the shared error view.
 */
using System;
using System.Web.Mvc;
using ElbeRix.Portal.MigrationEngine.Migration;

namespace ElbeRix.Portal.Web.Controllers.Mvc
{
	public class MigrationController : BaseController
	{
		private readonly IMigrationExecutor _migrationExecutor;

		public MigrationController(IMigrationExecutor migrationExecutor)
		{
			if (migrationExecutor == null)
			{
				throw new ArgumentNullException(nameof(migrationExecutor));
			}

			_migrationExecutor = migrationExecutor;
		}

		public ActionResult Index()
		{
			_migrationExecutor.Execute();
			return View("Migration");
		}
	}
}
