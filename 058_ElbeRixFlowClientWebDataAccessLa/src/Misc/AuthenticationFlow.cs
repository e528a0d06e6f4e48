/*
 * Names the two authentication flows used here: authorization code and implicit.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Misc
{
    public enum AuthenticationFlow
    {
        AuthorizationCode,
        Implicit
    }
}
