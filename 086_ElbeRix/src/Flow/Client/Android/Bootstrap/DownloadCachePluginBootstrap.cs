/*
 * Empty bootstrap action that makes MvvmCross load the DownloadCache plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.DownloadCache;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class DownloadCachePluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
