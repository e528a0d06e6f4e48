// Stand-in for Autofac.WebApi2 (not served here): the registration of Web API controllers.
using System.Linq;
using System.Reflection;
using System.Web.Http.Controllers;
using Autofac.Builder;
using Autofac.Features.Scanning;

namespace Autofac.Integration.WebApi
{
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers each public class of the assemblies that is a Web API controller (an IHttpController
        /// whose name ends in "Controller"), one instance per web request.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterApiControllers(
            this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IHttpController).IsAssignableFrom(t) && t.Name.EndsWith("Controller"))
                .InstancePerRequest();
        }
    }
}
