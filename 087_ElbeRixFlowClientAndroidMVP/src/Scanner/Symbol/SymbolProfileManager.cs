/*
 * Configures the device's DataWedge service through broadcast intents. The first broadcast defines
 * a named profile for this package that sends scans as intents instead of keystrokes. The second
 * makes that profile active. The constructor sends both at once, and SetScannerProfile can be
 * called to send them again. No reply from DataWedge is read.
 */
using Android.Content;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Text;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Symbol
{
    public class SymbolProfileManager
    {
        private readonly Context _context;

        public SymbolProfileManager(Context context)
        {
            _context = context;
            SetScannerProfile();
        }

        public void SetScannerProfile()
        {
            CreateSymbolProfile();
            // The create request is sent before the switch, so the profile named in the switch has
            // been defined first.
            SwitchToAppProfile();
        }

        private void SwitchToAppProfile()
        {
            var preferenceIntent = new Intent()
                .SetAction(_context.Resources.GetString(Resource.String.datawedge_intent_key_action))
                .PutExtra(
                    _context.Resources.GetString(Resource.String.datawedge_intent_key_switchprofile),
                    _context.Resources.GetString(Resource.String.symbol_scanner_profile_name));

            _context.SendBroadcast(preferenceIntent);
        }

        private void CreateSymbolProfile()
        {
            // Turns off keystroke output, so scanned data is not typed into the focused input
            // field.
            const string keystrokeOutputKeyEnabledString = "keystroke_output_enabled";
            var keystrokeOutputEnabled = new Bundle();
            keystrokeOutputEnabled.PutString(keystrokeOutputKeyEnabledString, "false");

            var keystrokePluginConfig = new Bundle();
            keystrokePluginConfig.PutString("PLUGIN_NAME", "KEYSTROKE");
            keystrokePluginConfig.PutString("RESET_CONFIG", "false");
            keystrokePluginConfig.PutBundle("PARAM_LIST", keystrokeOutputEnabled);

            const string intentActionKeyEnabledString = "intent_output_enabled";
            const string intentActionKeyString = "intent_action";
            const string intentActionKeyDeliveryString = "intent_delivery";
            var intentActionKeyEnabled = new Bundle();
            intentActionKeyEnabled.PutString(intentActionKeyEnabledString, "true");
            // This action equals the filter used by SymbolBroadcastReceiver and SymbolScanner, so
            // one resource controls both the sending and the receiving side.
            intentActionKeyEnabled.PutString(intentActionKeyString, _context.Resources.GetString(Resource.String.symbol_scanner_action_filter));
            intentActionKeyEnabled.PutInt(intentActionKeyDeliveryString, 2);

            var intentPluginConfig = new Bundle();
            intentPluginConfig.PutString("PLUGIN_NAME", "INTENT");
            intentPluginConfig.PutString("RESET_CONFIG", "false");
            intentPluginConfig.PutBundle("PARAM_LIST", intentActionKeyEnabled);

            var activityList = new Bundle();
            // The wildcard activity list ties the profile to every activity of this app package.
            activityList.PutString(key: "PACKAGE_NAME", _context.PackageName);
            activityList.PutStringArray(key: "ACTIVITY_LIST", new[] { "*" });

            // Both plugin configurations go into one PLUGIN_CONFIG list, so a single broadcast
            // sets up both intent and keystroke output.
            var pluginConfigs = new List<IParcelable>
            {
                intentPluginConfig,
                keystrokePluginConfig
            };
            var profileBundle = new Bundle();
            profileBundle.PutParcelableArrayList(key: "PLUGIN_CONFIG", pluginConfigs);
            profileBundle.PutString(key: "PROFILE_NAME", _context.Resources.GetString(Resource.String.symbol_scanner_profile_name));
            profileBundle.PutString(key: "PROFILE_ENABLED", value: "true");
            // In this mode the profile is created only when none with that name exists. Repeated
            // calls therefore do not overwrite settings later changed through UPDATE.
            profileBundle.PutString(key: "CONFIG_MODE", value: "CREATE_IF_NOT_EXIST");
            profileBundle.PutParcelableArray(key: "APP_LIST", new IParcelable[] { activityList });

            var setConfigIntent = new Intent();
            setConfigIntent.SetAction(_context.Resources.GetString(Resource.String.datawedge_intent_key_action));
            setConfigIntent.PutExtra(_context.Resources.GetString(Resource.String.datawedge_intent_key_setconfig), profileBundle);
            _context.SendBroadcast(setConfigIntent);
        }
    }
}
