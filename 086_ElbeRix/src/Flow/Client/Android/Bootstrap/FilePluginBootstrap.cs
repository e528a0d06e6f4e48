/*
 * Empty bootstrap action that makes MvvmCross load the File plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.File;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class FilePluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
