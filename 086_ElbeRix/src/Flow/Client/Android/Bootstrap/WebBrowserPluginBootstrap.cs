/*
 * Empty bootstrap action that makes MvvmCross load the WebBrowser plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.WebBrowser;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class WebBrowserPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
