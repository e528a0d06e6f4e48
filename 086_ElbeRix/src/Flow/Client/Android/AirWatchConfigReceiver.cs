using System;
using System.Net.Http;
using Android.App;
using Android.Util;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android
{
	// Only the AirWatch agent, which holds this permission, may send the configuration.
	[BroadcastReceiver(Permission = "com.airwatch.sdk.BROADCAST")]
	[IntentFilter(new[] { "se.elberix.flow.CONFIG_SENT" })]
	public class AirWatchConfigReceiver : BroadcastReceiver
	{
		//Key used by Intent to retrieve managed configuration bundle
		private readonly string CONFIG_KEY = "managed_configuration";

		//Keys used to retrieve values from bundle
		private readonly string FLOW_SERVER_KEY = "FlowServer";
		private readonly string FLOW_USER_KEY = "FlowUser";
		private readonly string FLOW_LANGUAGE_KEY = "FlowLanguage";
		private readonly string FLOW_ENVIRONMENT_KEY = "FlowEnvironment";

		public override async void OnReceive (Context context, Intent intent)
		{
			//"managed_configuration" field contains the current
			//app config bundle
			var mSettings = intent.GetBundleExtra (CONFIG_KEY);
			Log.Info("NC", "MDM Config received");

			await SaveMDMConfiguration (mSettings).ConfigureAwait (false);
		}

		private async Task SaveMDMConfiguration (Bundle config)
		{
			await Mvx.Resolve<IFlowClientService>().SaveMDMConfiguration
				(
					config.GetString (FLOW_SERVER_KEY, String.Empty),
					config.GetString (FLOW_USER_KEY, String.Empty),
					config.GetString (FLOW_LANGUAGE_KEY, String.Empty),
					config.GetString (FLOW_ENVIRONMENT_KEY, String.Empty)
				).ConfigureAwait (false);

			Log.Info("NC", "MDM Config saved");
		}
	}
}
