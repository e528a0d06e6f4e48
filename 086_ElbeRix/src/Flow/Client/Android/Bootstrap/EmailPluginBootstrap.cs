/*
 * Empty bootstrap action that makes MvvmCross load the Email plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Email;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class EmailPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
	}
}
