/*
 * Implements the plugin registration hook but adds nothing to the Autofac builder.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.Filter
{
	public class FilterPlugin : IPortletPlugin
	{
		public void Register(ContainerBuilder builder)
		{			
		}
	}
}
