/*
 * Empty bootstrap action that makes MvvmCross load the PictureChooser plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.PictureChooser;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class PictureChooserPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
