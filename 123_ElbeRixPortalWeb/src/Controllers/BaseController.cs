using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Web.Mvc;

namespace ElbeRix.Portal.Web.Controllers
{
    /// <summary>
    /// The base controller of Portal.
    /// </summary>
    public class BaseController : Controller
    {
        /// <summary>
        /// Called when the controller throws exception.
        /// </summary>
        /// <param name="filterContext">the filter context (parameters)</param>
        protected override void OnException(ExceptionContext filterContext)
        {
            // Marked as handled so ASP.NET does not show its own error page. The exception is
            // still logged and the shared error view is rendered.
            filterContext.ExceptionHandled = true;
            _logger.LogError("portal exception", filterContext.Exception);
            filterContext.Result = new ViewResult {ViewName = "~/Views/Shared/Error.cshtml"};
        }

        private readonly INcLogger _logger;

        /// <summary>
        /// Instantiates a new instance of the <see cref="BaseController"/> class.
        /// </summary>
        public BaseController(INcLogger logger)
        {
            _logger = logger;
        }
    }
}
