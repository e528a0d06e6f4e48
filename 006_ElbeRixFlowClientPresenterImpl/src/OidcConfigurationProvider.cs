/*
 * Builds the OpenID Connect settings for each installation, choosing the issuer address, client
 * id, scopes and extra authorization parameters per tier. GetConfig reads the private-session flag
 * from the supplied delegate on every call, so the flag may differ between calls. Dev maps to the
 * trunk tier, and any unlisted installation falls back to live.
 */
using Client.Core;
using ElbeRix.Flow.Client.Presenter.Login.Oidc;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class OidcConfigurationProvider
{
    private const string LiveTenantUrl = "tenant-live.example";
    private const string StageTenantUrl = "tenant-stage.example";
    private const string QaTenantUrl = "tenant-qa.example";
    private const string TrunkTenantUrl = "tenant-trunk.example";
    
    private readonly Func<bool> _usePrivateAppLoginSession;

    /// <summary>
    /// Adds prompt=select_account to the authorization request when promptAccount is true, which
    /// asks the identity provider to show its account chooser instead of reusing a signed-in
    /// account silently.
    /// </summary>
    private readonly Dictionary<string, string> _extraParameters = new()
    {
        { "prompt", "select_account" }
    };
    
    /// <summary>
    /// Used when promptAccount is false, so that no prompt parameter is sent.
    /// </summary>
    private readonly Dictionary<string, string> _noExtraParameters = new();


    public OidcConfigurationProvider(Func<bool>? usePrivateAppLoginSession = null)
    {
        // A missing delegate becomes one that always returns false, so callers may omit it and get
        // non-private sessions.
        _usePrivateAppLoginSession = usePrivateAppLoginSession ?? (() => false);
    }


    public OidcConfiguration GetConfig(Installation installation, bool promptAccount = true)
    {
        var privateSession = _usePrivateAppLoginSession();
        return installation switch
        {
            Installation.Dev => GetTrunkConfiguration(promptAccount, privateSession),
            Installation.Qa => GetQaConfiguration(promptAccount, privateSession),
            Installation.Stage => GetStageConfiguration(promptAccount, privateSession),
            Installation.Live => GetLiveConfiguration(promptAccount, privateSession),
            _ => GetLiveConfiguration(promptAccount, privateSession)
        };
    }


    /// <summary>
    /// Builds three addresses from the given base plus one fixed Microsoft Graph OIDC address; for
    /// a base B the result is B/oauth2/v2.0, the Graph address, B/discovery/v2.0 and B/kerberos, in
    /// that order.
    /// </summary>
    private static string[] GetAdditionalPaths(string tenantUrl)
    {
        return [tenantUrl + "/oauth2/v2.0", "https://graph.microsoft.com/oidc", tenantUrl + "/discovery/v2.0", tenantUrl + "/kerberos"];
    }

    private OidcConfiguration GetTrunkConfiguration(bool promptAccount, bool privateSession)
    {
        // The issuer ends in /v2.0/, while the base passed for the extra paths omits that segment,
        // so those paths sit beside the issuer rather than under it. The scopes request the
        // standard identity claims, offline_access for a refresh token, and the tier's workflow
        // API.
        return new OidcConfiguration("https://login-trunk.example/tenant-trunk.example/b2c_1a_signin/v2.0/",
            "YOUR_TRUNK_CLIENT_ID", 
            "openid profile email offline_access https://tenant-trunk.example/workflow/api",
            promptAccount ? _extraParameters : _noExtraParameters,
            GetAdditionalPaths("https://login-trunk.example/tenant-trunk.example/b2c_1a_signin"), false, false, false, privateSession, false);
    }
    
    private OidcConfiguration GetQaConfiguration(bool promptAccount, bool privateSession)
    {
        return new OidcConfiguration("https://login-qa.example/tenant-qa.example/b2c_1a_signin/v2.0/",
            "YOUR_QA_CLIENT_ID", 
            "openid profile email offline_access https://tenant-qa.example/workflow/api",
            promptAccount ? _extraParameters : _noExtraParameters,
            GetAdditionalPaths("https://login-qa.example/tenant-qa.example/b2c_1a_signin"), false, false, false, privateSession, false);
    }
    
    private OidcConfiguration GetStageConfiguration(bool promptAccount, bool privateSession)
    {
        return new OidcConfiguration("https://login-stage.example/tenant-stage.example/b2c_1a_signin/v2.0/",
            "YOUR_STAGE_CLIENT_ID", 
            "openid profile email offline_access https://tenant-stage.example/workflow/api",
            promptAccount ? _extraParameters : _noExtraParameters,
            GetAdditionalPaths("https://login-stage.example/tenant-stage.example/b2c_1a_signin"), false, false, false, privateSession, false);
    }
    
    private OidcConfiguration GetLiveConfiguration(bool promptAccount, bool privateSession)
    {
        return new OidcConfiguration("https://login-live.example/tenant-live.example/b2c_1a_signin/v2.0/",
            "YOUR_LIVE_CLIENT_ID", 
            "openid profile email offline_access https://tenant-live.example/workflow/api",
            promptAccount ? _extraParameters : _noExtraParameters,
            GetAdditionalPaths("https://login-live.example/tenant-live.example/b2c_1a_signin"), false, false, false, privateSession, false);
    }
}
