using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.ExceptionHandling;
using System.Web.Mvc;
using System.Web.Routing;
using Autofac.Integration.Mvc;
using Autofac.Integration.WebApi;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Misc;

namespace ElbeRix.Portal.Web
{
    /// <summary>
    /// Application start (Global.asax): the mappings, the container, MVC's and Web API's resolvers and routes,
    /// then the NServiceKit host, which serves every request no route takes.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            log4net.Config.XmlConfigurator.Configure();
            ServiceMapping.RegistersMappings();
            WebMapping.RegistersMappings();
            Bootstrapper.Create();
            DependencyResolver.SetResolver(new AutofacDependencyResolver(Bootstrapper.Container));
            GlobalConfiguration.Configure(config =>
            {
                config.DependencyResolver = new AutofacWebApiDependencyResolver(Bootstrapper.Container);
                config.Services.Add(typeof(IExceptionLogger), new GlobalExceptionLogger());
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
            });
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}", new { controller = "Home", action = "Index" },
                new { controller = "Home|Message|Installation|Migration" });
            new AppHost().Init();
        }
    }
}
