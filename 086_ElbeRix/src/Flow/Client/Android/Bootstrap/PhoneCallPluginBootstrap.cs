/*
 * Empty bootstrap action that makes MvvmCross load the PhoneCall plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.PhoneCall;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class PhoneCallPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
