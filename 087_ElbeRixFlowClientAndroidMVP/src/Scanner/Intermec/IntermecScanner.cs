/*
 * Adapts the Honeywell AIDC reader to the app's external scanner base class. The constructor
 * requests the AIDC manager asynchronously through the factory, so the shared Reader is null until
 * the callback runs. Enabling, disabling and editing tolerate a null Reader, while ReloadProfile
 * and SetSettings expect it to be set. Changes made in the vendor property editor are saved on the
 * next enable. Settings pushed from preferences are saved and then applied again from storage.
 */
using System;
using Com.Honeywell.Aidc;
using AndroidApp = Android.App;
using AndroidOs = Android.OS;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Intermec
{
    class IntermecScanner : AndroidAbstractExternalScanner
    {
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
        private readonly IntermecManager _manager;
        private readonly IntermecScannerFactory _scannerFactory;

        /// <summary>
        /// Set when the property editor is opened. The next EnableScanner saves the reader's
        /// properties and clears the flag, so the edits survive later profile reloads.
        /// </summary>
        private bool _editing;

        public IntermecScanner(
            IUIThreadRunner runner,
            AndroidApp::Application application,
            IPersistentStorage persistentStorage,
            ISerializer serializer,
            IExceptionCaughtLogger exceptionCaughtLogger) : base(runner, application)
        {
            _exceptionCaughtLogger = exceptionCaughtLogger;
            _manager = new IntermecManager(application.ApplicationContext, persistentStorage, serializer);
            _scannerFactory = new IntermecScannerFactory(this, _manager);
            _scannerFactory.Create();
        }

        public override bool HasSettings => true;

        public override void ReloadProfile() =>  _manager.ProfileManager.SetScannerProfile();

        public override void EditSettings(object context)
        {
            _editing = true;
            // The context must be an Android Context, or the cast throws.
            _manager.Reader?.StartPropertyEditor((global::Android.Content.Context)context);
        }

        public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
        {
            bool updated = false;
            var props = _manager.Reader.AllProperties;
            foreach (var pair in preferences.Intermec.Preferences)
            {
                // Only keys the reader already knows are applied. For example, preferences holding
                // DEC_QR_ENABLED and an unknown key change only the QR flag, and the call still
                // reports UPDATED.
                if(props.ContainsKey(pair.Key))
                {
                    props[pair.Key] = pair.Value.Match(
                        i => new Java.Lang.Integer(i) as Java.Lang.Object, 
                        b => new Java.Lang.Boolean(b) as Java.Lang.Object, 
                        s => new Java.Lang.String(s) as Java.Lang.Object
                    );
                    updated = true;
                }
            }
            if(updated)
            {
                // The save must come before SetScannerProfile, because SetScannerProfile reloads
                // the profile from storage rather than using props directly.
                Task.Run(() => _manager.ProfileManager.SaveScannerProfile(props)).GetAwaiter().GetResult();
                _manager.ProfileManager.SetScannerProfile();
            }
                
            var result = updated
                                ? ScannerSettingsUpdateResult.UPDATED
                                : ScannerSettingsUpdateResult.NOT_UPDATED;
            return result;
        }

        public override void EnableScanner() => EnableScanner(retry: true);

        /// <summary>
        /// Retry is false on the second attempt after a failure, so enabling is retried only once.
        /// </summary>
        private void EnableScanner(bool retry)
        {
            try
            {
                if(_editing)
                {
                    // If the save throws, _editing stays true, so the retry below and later
                    // enables try to save again.
                    _manager.ProfileManager.SaveEditedProfile();
                    _editing = false;
                }

                _manager.Reader?.Claim();
            }
            catch (Exception e)
            {
                // A RemoteException is not logged but still leads to the retry.
                if (!(e is AndroidOs.RemoteException)) _exceptionCaughtLogger.Caught(e);
                // On failure the AIDC manager is created again and enabling is retried once.
                if (!retry) return;
                // Create only requests a new AIDC manager. When the callback arrives, the factory
                // builds a new reader, applies the profile again and claims the reader.
                _scannerFactory.Create();
                EnableScanner(retry: false);
            }
        }

        public override void DisableScanner()
        {
            try
            {
                _manager.Reader?.Release();
            }
            catch (Exception e)
            {
                // Failures never propagate, so disabling does not throw to its caller.
                if (!(e is AndroidOs.RemoteException)) _exceptionCaughtLogger.Caught(e);
            }
        }
    }
}
