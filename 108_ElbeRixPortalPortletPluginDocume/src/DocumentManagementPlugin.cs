using Autofac;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.StackServices;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement
{
    /// <summary>
    /// this class registers the document management stack services.
    /// </summary>
    public class DocumentManagementPlugin : IPortletPlugin
    {  
        /// <summary>
        /// this function does container register
        /// </summary>
        /// <param name="builder">builder container</param>
        public void Register(ContainerBuilder builder)
        {
            // InstancePerRequest needs an Autofac request lifetime scope, so resolving these
            // services outside a web request throws. Each web request gets its own instance.
            builder.RegisterType<DocumentManagementTreeStackService>().InstancePerRequest();
            builder.RegisterType<DocumentManagementListStackService>().InstancePerRequest();
            builder.RegisterType<DocumentManagementStackService>().InstancePerRequest();
            builder.RegisterType<RoleStackService>().InstancePerRequest();
        }
    }
}
