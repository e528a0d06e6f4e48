/*
 * Drives a DataWedge-based scanner purely through broadcasts. The profile manager defines and
 * activates the app profile, and a receiver registered on the application context takes the scan
 * broadcasts. Enabling and disabling register and unregister that receiver. Settings are pushed to
 * the same profile as a BARCODE plugin update, and editing opens the DataWedge app.
 */
using System;
using Android.Content;
using Android.OS;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Framework.Util;
using AndroidApp = Android.App;
using AndroidOs = Android.OS;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Symbol
{
    internal class SymbolScanner : AndroidAbstractExternalScanner
    {
        private readonly SymbolBroadcastReceiver _receiver;
        /// <summary>
        /// Matches only the action string that the profile makes DataWedge use for scan broadcasts.
        /// </summary>
        private readonly IntentFilter _intentFilter;
        private readonly Context _context;
        private readonly SymbolProfileManager _profileManager;

        public SymbolScanner(Presenter.Shared.IUIThreadRunner runner, AndroidApp::Application application) : base(runner, application)
        {
             _context = application.ApplicationContext;
            _profileManager = new SymbolProfileManager(_context);
            _receiver = new SymbolBroadcastReceiver(this);

            _intentFilter = new IntentFilter(_context.Resources.GetString(Resource.String.symbol_scanner_action_filter));
            // reload profile needed to reset advanced data formatting
            ReloadProfile();
            // activate the scanner
            EnableScanner();
        }

        public override bool HasSettings => true;

        public override void ReloadProfile() => _profileManager.SetScannerProfile();

        public override void EditSettings(object context)
        {
            // The context must be an AppCompatActivity, or the cast throws.
            var activity = (AndroidX.AppCompat.App.AppCompatActivity)context;
            var packageManager = _context.PackageManager;
            var intent = packageManager.GetLaunchIntentForPackage("com.symbol.datawedge");
            activity.StartActivity(intent);
        }

        public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
        {
            if (preferences.Symbol.Preferences.Count == 0) return ScannerSettingsUpdateResult.NOT_UPDATED;

            var barcodeProps = new Bundle();
            barcodeProps.PutString("scanner_selection", "auto");
            // These two entries are added first, so a preference with the same key replaces them.
            barcodeProps.PutString("scanner_input_enabled", "true");

            // Integers stay integers, booleans become lowercase strings such as "true", and
            // strings pass through unchanged.
            preferences.Symbol.Preferences.ForEach(pair =>
                pair.Value.Switch(
                    i => barcodeProps.PutInt(pair.Key, i),
                    b => barcodeProps.PutString(pair.Key, b.ToString().ToLower()),
                    s => barcodeProps.PutString(pair.Key, s)
                )
            );

            var barcodePluginConfig = new Bundle();
            barcodePluginConfig.PutString("PLUGIN_NAME", "BARCODE");
            barcodePluginConfig.PutString("RESET_CONFIG", "false");
            barcodePluginConfig.PutBundle("PARAM_LIST", barcodeProps);

            var profileBundle = new Bundle();
            profileBundle.PutBundle("PLUGIN_CONFIG", barcodePluginConfig);
            profileBundle.PutString(key: "PROFILE_NAME", _context.Resources.GetString(Resource.String.symbol_scanner_profile_name));
            profileBundle.PutString(key: "PROFILE_ENABLED", value: "true");
            // UPDATE changes the existing profile that SymbolProfileManager created.
            profileBundle.PutString(key: "CONFIG_MODE", value: "UPDATE");

            var activityList = new Bundle();
            activityList.PutString(key: "PACKAGE_NAME", _context.PackageName);
            activityList.PutStringArray(key: "ACTIVITY_LIST", new[] { "*" });
            profileBundle.PutParcelableArray(key: "APP_LIST", new IParcelable[] { activityList });

            var setConfigIntent = new Intent();
            setConfigIntent.SetAction(_context.Resources.GetString(Resource.String.datawedge_intent_key_action));
            setConfigIntent.PutExtra(_context.Resources.GetString(Resource.String.datawedge_intent_key_setconfig), profileBundle);
            _context.SendBroadcast(setConfigIntent);

            // Returned as soon as the broadcast is sent; DataWedge's result is not awaited.
            return ScannerSettingsUpdateResult.UPDATED;
        }

        public override void EnableScanner() => _context.RegisterReceiver(_receiver, _intentFilter);

        /// <summary>
        /// Each call must follow a matching EnableScanner, because Android throws when asked to
        /// unregister a receiver that is not registered.
        /// </summary>
        public override void DisableScanner() => _context.UnregisterReceiver(_receiver);
    }
}
