/*
 * Two empty MvvmCross bootstrap actions, each naming the barcode scanner PluginLoader so MvvmCross
 * loads that plugin at startup.
 */
using Acr.MvvmCross.Plugins.BarCodeScanner;
using Cirrious.CrossCore.Plugins;

namespace ElbeRix.Flow.Client.Android.Bootstrap
{
    public class BarcodePluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
	public class BarCodeScannerPluginBootstrap 
		: MvxPluginBootstrapAction<PluginLoader>
    {
    }

}
