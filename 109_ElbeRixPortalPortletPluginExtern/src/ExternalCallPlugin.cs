/*
 * Registers the external call unit of work with Autofac so that services can get it through their
 * constructors.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Repositories;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall
{
    public class ExternalCallPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<ExternalCallUnitOfWork>();
        }
    }
}
