/*
 * Empty bootstrap action that makes MvvmCross load the Visibility plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Visibility;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class VisibilityPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
	}
}
