using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Autofac.Integration.Mvc;
using ElbeRix.Portal.DAL.NHibernateConfiguration;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    /// <summary>
    /// Application start (Global.asax): the portal database's folder, the container, MVC's resolver and start page, then the NServiceKit host.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start()
        {
            // the portal database (stored queries, 104) is opened at each query; SQLite takes its relative path under App_Data
            Directory.CreateDirectory(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", Paths.PortalDatabaseFolder));
            Bootstrapper.Create();
            DependencyResolver.SetResolver(new AutofacDependencyResolver(Bootstrapper.Container));
            RouteTable.Routes.MapRoute("Index", "", new { controller = "Index", action = "Index" });
            new AppHost().Init();
        }
    }
}
