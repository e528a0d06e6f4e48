/*
 * Empty bootstrap action that makes MvvmCross load the Json plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Json;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class JsonPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
	}
}
