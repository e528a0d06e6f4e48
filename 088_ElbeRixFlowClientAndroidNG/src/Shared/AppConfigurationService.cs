/*
 * Reads the server URL and user name from the app's managed restrictions, using the keys given to
 * the constructor.
 */
using Android.Content;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared;
public class AppConfigurationService : IAppConfigurationService
{
    private readonly Context _context;
    private readonly string _serverKey;
    private readonly string _userKey;

    public AppConfigurationService(Context context, string serverKey, string userKey)
    {
        _context = context;
        _serverKey = serverKey;
        _userKey = userKey;
    }

    public IMaybe<string> GetServerUrl() => GetAppRestrictionValue(_serverKey);

    public IMaybe<string> GetUserName() => GetAppRestrictionValue(_userKey);

    private IMaybe<string> GetAppRestrictionValue(string key)
    {
        // Restrictions are fetched again on every call; a missing restrictions service or bundle
        // yields none.
        var rManager = _context.GetSystemService(Context.RestrictionsService) as RestrictionsManager;
        if (rManager?.ApplicationRestrictions == null)
            return Actually.No<string>();

        return TryGetString(rManager.ApplicationRestrictions, key);
    }

    private static IMaybe<string> TryGetString(global::Android.OS.Bundle bundle, string key)
    {
        // Any exception while reading the key becomes none rather than reaching the caller.
        try
        {
            var value = bundle.GetString(key);
            return value.ToMaybeIfNotEmpty();
        }
        catch
        {
            return Actually.No<string>();
        }
    }
}
