/*
 * Empty bootstrap action that makes MvvmCross load the Messenger plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class MessengerPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
	}
}
