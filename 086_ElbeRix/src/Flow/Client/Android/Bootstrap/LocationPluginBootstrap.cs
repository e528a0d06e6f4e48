/*
 * Empty bootstrap action that makes MvvmCross load the Location plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Location;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class LocationPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
	}
}
