using System.Web.Mvc;

namespace ElbeRix.Portal2.Session.Service.Controllers
{
    /// <summary>
    /// The service's start page (the site root): names the service; its calls are under api/.
    /// </summary>
    public class IndexController : Controller
    {
        public ActionResult Index()
        {
            return Content("Portal2 session service");
        }
    }
}
