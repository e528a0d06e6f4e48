/*
 * Empty bootstrap action that makes MvvmCross load the Network plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Network;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class NetworkPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
	}
}
