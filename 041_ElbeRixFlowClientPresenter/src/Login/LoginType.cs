/*
 * Login kinds Regular 0, Azure 1 and OpenId 2; OpenIdLogin and Credentials are aliases with equal
 * values.
 */
namespace ElbeRix.Flow.Client.Presenter.Login
{
    public enum LoginType
    {
        Regular,
        Azure,
        OpenId,
        OpenIdLogin = OpenId,
        Credentials = Regular
    }
}
