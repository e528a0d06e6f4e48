using System.Web.Mvc;

namespace ElbeRix.Portal.Web.Controllers
{
    /// <summary>
    /// Controller to get neutral messages.
    /// </summary>
    public class MessageController : Controller
    {
        /// <summary>
        /// The Success action.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/> instance of Success.</returns>
        public ActionResult Success()
        {
            // This class derives from Controller, not BaseController. Exceptions here skip the
            // portal error logging and view.
            return View("Success");
        }

        /// <summary>
        /// The Error action.
        /// </summary>
        /// <returns>The <see cref="ActionResult"/> instance of Error.</returns>
        public ActionResult Error()
        {
            return View("Error");
        }
    }
}
