/*
 * Sets up the device's scanner service through broadcast intents, so that scans arrive as
 * broadcasts. CreateSymbolProfile asks the service to create the app's named profile, and
 * SwitchToAppProfile then asks for that profile to become active. SetScannerProfile sends both
 * broadcasts in that order, and the constructor runs it once. Action names, extra names and the
 * profile name come from string resources. The scan action there must match the filter that
 * SymbolScanner registers.
 */
using Android.Content;
using Android.OS;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Symbol;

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
        SwitchToAppProfile();
    }

    private void SwitchToAppProfile()
    {
        var intent = new Intent();
        intent.SetAction(_context.Resources!.GetString(Resource.String.symbol_profile_createOrUpdateProfile_action));
        // The switch names the same profile resource that CreateSymbolProfile creates.
        intent.PutExtra(_context.Resources!.GetString(Resource.String.symbol_profile_switchToProfile_extraName), _context.Resources!.GetString(Resource.String.symbol_scanner_profile_name));
        _context.SendBroadcast(intent);
    }

    private void CreateSymbolProfile()
    {
        var barcodeConfigParams = new Bundle();
        // Keystroke output is turned off, so scans are delivered through the intent plugin set up
        // below.
        barcodeConfigParams.PutString("keystroke_output_enabled", "false");
        var barcodeConfig = new Bundle();
        barcodeConfig.PutString("PLUGIN_NAME", "KEYSTROKE");
        barcodeConfig.PutString("RESET_CONFIG", "false");
        barcodeConfig.PutBundle("PARAM_LIST", barcodeConfigParams);

        //setting up  intent plugin
        var intentProByParams = new Bundle();
        intentProByParams.PutString("intent_output_enabled", "true");
        intentProByParams.PutString("intent_action", _context.Resources!.GetString(Resource.String.symbol_scan_action)); //should be same broadcast action in broadcast receiver
        intentProByParams.PutInt("intent_delivery", 2); //Delivery mode: Broadcast
        var intentConfig = new Bundle();
        intentConfig.PutString("PLUGIN_NAME", "INTENT");
        intentConfig.PutString("RESET_CONFIG", "false");
        intentConfig.PutBundle("PARAM_LIST", intentProByParams);

        //setting all the other relevant intent params
        var appConfig = new Bundle();
        appConfig.PutString("PACKAGE_NAME", _context.PackageName);
        // The wildcard binds the profile to every activity of this package.
        appConfig.PutStringArray("ACTIVITY_LIST", new[] { "*" });

        var pluginConfigs = new List<IParcelable> { intentConfig, barcodeConfig };
        var profileConfig = new Bundle();
        profileConfig.PutParcelableArrayList("PLUGIN_CONFIG", pluginConfigs);
        profileConfig.PutString("PROFILE_NAME", _context.Resources!.GetString(Resource.String.symbol_scanner_profile_name));
        profileConfig.PutString("PROFILE_ENABLED", "true");
        // Requests creation only when no profile of that name exists, so this call does not
        // overwrite settings that SymbolScanner.SetSettings later sends in UPDATE mode.
        profileConfig.PutString("CONFIG_MODE", "CREATE_IF_NOT_EXIST");
        profileConfig.PutParcelableArray("APP_LIST", new IParcelable[] { appConfig });

        var profileIntent = new Intent();
        profileIntent.SetAction(_context.Resources!.GetString(Resource.String.symbol_profile_createOrUpdateProfile_action));
        profileIntent.PutExtra(_context.Resources!.GetString(Resource.String.symbol_profile_extraName_data), profileConfig);
        _context.SendBroadcast(profileIntent);
    }
}
