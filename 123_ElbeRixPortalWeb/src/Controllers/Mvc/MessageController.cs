/*
 * Renders the Success and Error views with no model.
 */
using System.Web.Mvc;

namespace ElbeRix.Portal.Web.Controllers.Mvc
{
	public class MessageController : Controller
	{
		public ActionResult Success()
		{
			return View("Success");
		}
		public ActionResult Error()
		{
			return View("Error");
		}
	}
}
