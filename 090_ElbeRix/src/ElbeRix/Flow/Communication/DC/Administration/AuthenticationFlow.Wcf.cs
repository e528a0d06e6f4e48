/*
 * The two OAuth sign-in flows, each with a friendly display name.
 */
namespace Elberix.Flow.Communication.DC.Administration
{
    public enum AuthenticationFlow
    {
        [SharedFriendlyName(name: "Authorization Code Flow + PKCE")]
        AuthorizationCode,
        [SharedFriendlyName(name: "Implicit Flow")]
        Implicit
    }
}
