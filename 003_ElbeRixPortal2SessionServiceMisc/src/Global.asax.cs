using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Autofac.Integration.Mvc;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    /// <summary>
    /// Application start (Global.asax): the container, MVC's resolver and start page, then the NServiceKit host.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            Bootstrapper.Create();
            DependencyResolver.SetResolver(new AutofacDependencyResolver(Bootstrapper.Container));
            RouteTable.Routes.MapRoute("Index", "", new { controller = "Index", action = "Index" });
            new AppHost().Init();
        }
    }
}
