/*
 * Empty bootstrap action that makes MvvmCross load the community Sqlite plugin's PluginLoader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
	public class SqlitePluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
