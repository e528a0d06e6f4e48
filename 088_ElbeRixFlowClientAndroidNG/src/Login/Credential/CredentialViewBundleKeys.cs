/*
 * Holds the extra keys that CredentialViewActivity reads its four required intent values from.
 */
namespace ElbeRix.Flow.Client.Android.NG.Login.Credential;

public static class CredentialViewBundleKeys
{
    public static string UserIdKey => "se.elberix.flow.ng.userid";
    public static string OidcTokenKey => "se.elberix.flow.ng.oidctoken";
    public static string LoginTypeKey => "se.elberix.flow.ng.logintype";
    public static string ServerAddressKey => "se.elberix.flow.ng.serveraddress";
    
}
