/*
 * Connects the Honeywell AIDC reader to the app's external scanner base class. Construction starts
 * IntermecScannerFactory, which fills the shared IntermecManager and claims the reader;
 * EnableScanner and DisableScanner then claim and release it. Settings reach the reader in two
 * ways. The property editor's result is saved on the next enable, and SetSettings saves the merged
 * properties and reapplies them from storage. ReloadProfile and SetSettings need the reader to
 * have been created already.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Com.Honeywell.Aidc;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Intermec;

internal class IntermecScanner : AndroidAbstractExternalScanner
{
    private readonly IExceptionCaughtLogger _exceptionCaughtLogger;
    private readonly IntermecManager _manager;
    private readonly IntermecScannerFactory _scannerFactory;
    
    /// <summary>
    /// Set when the property editor opens, so that the next EnableScanner saves the edited
    /// properties before claiming the reader.
    /// </summary>
    private bool _editing;

    public IntermecScanner(IUIThreadRunner runner, Application application, IPersistentStorage persistentStorage, 
        ISerializer serializer, IExceptionCaughtLogger exceptionCaughtLogger) 
        : base (runner, application)
    {
        _exceptionCaughtLogger = exceptionCaughtLogger;
        _manager = new IntermecManager(application.ApplicationContext!, persistentStorage, serializer);
        _scannerFactory = new IntermecScannerFactory(this, _manager);
        _scannerFactory.Create();
    }

    public override bool HasSettings => true;

    public override void ReloadProfile()
    {
        _manager.ProfileManager.SetScannerProfile();
    }

    public override void EditSettings(object context)
    {
        _editing = true;
        _manager.Reader?.StartPropertyEditor((Context) context);
    }

    public override ScannerSettingsUpdateResult SetSettings(ScannerPreferences preferences)
    {
        var update = false;
        var props = _manager.Reader!.AllProperties;
        foreach (var property in preferences.Intermec.Preferences)
        {
            // Preference keys the reader does not list are ignored; if none match, nothing is
            // saved and NothingToUpdate is returned.
            if (!props.ContainsKey(property.Key)) 
                continue;
            props[property.Key] = 
                property.Value.Match<Java.Lang.Object>(
                    i => Java.Lang.Integer.ValueOf(i), 
                    b => Java.Lang.Boolean.ValueOf(b), 
                    s => new Java.Lang.String(s) );
            update = true;
        }

        if (update)
        {
            // Saved before SetScannerProfile is called, because that method reads the profile back
            // from storage and applies it.
            Task.Run(() => _manager.ProfileManager.SaveScannerProfile(props)).GetAwaiter().GetResult();
            _manager.ProfileManager.SetScannerProfile();
        }

        return update ? ScannerSettingsUpdateResult.Updated : ScannerSettingsUpdateResult.NothingToUpdate;
    }
    
    public override void EnableScanner() => EnableScanner(retry: true);

    private void EnableScanner(bool retry)
    {
        try
        {
            // If the save throws, _editing stays true, so the retry attempts the save again.
            if (_editing)
            {
                _manager.ProfileManager.SaveEditedProfile();
                _editing = false;
            }
            
            _manager.Reader?.Claim();
        }
        catch (Exception exception)
        {
            // Remote and dead-object failures are not logged. Any failure on the first attempt
            // recreates the reader through the factory and tries once more with retry turned off.
            if(exception is not (RemoteException or DeadObjectException))
                _exceptionCaughtLogger.Caught(exception);
            
            if (!retry)
                return;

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
        catch (Exception exception)
        {
            if(exception is not (RemoteException or DeadObjectException))
                _exceptionCaughtLogger.Caught(exception);
        }
    }
}
