/*
 * Base MVC controller that turns any unhandled action exception into a logged error and the shared
 * error view.
 */
using System;
using System.Web.Mvc;
using log4net;

namespace ElbeRix.Portal.Web.Controllers.Mvc
{
	public class BaseController : Controller
	{
		protected override void OnException(ExceptionContext filterContext)
		{
			// log the error using log4net.
			ILog log = LogManager.GetLogger(filterContext.Controller.GetType());
			log.Error(filterContext.Exception);

			filterContext.Result = new ViewResult { ViewName = "~/Views/Shared/Error.cshtml" };

			// Marking the exception handled stops it from propagating further up the pipeline.
			filterContext.ExceptionHandled = true;
		}
	}
}
