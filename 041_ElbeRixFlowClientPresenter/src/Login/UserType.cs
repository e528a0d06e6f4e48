/*
 * Four user kinds numbered 0 to 3; the other names are aliases, and Anonymous equals Regular.
 */
namespace ElbeRix.Flow.Client.Presenter.Login
{
    public enum UserType
    {
        Regular,
        Public,
        Portal,
        On3P,
        Worker = Regular,
        PublicUser = Public,
        Credential = Public,
        Anonymous = Regular,
        Guest = Portal
    }
}
