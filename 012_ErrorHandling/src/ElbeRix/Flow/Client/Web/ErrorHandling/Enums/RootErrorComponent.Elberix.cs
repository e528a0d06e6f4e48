/*
 * Unknown is the zero value, so an unset component defaults to it.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Enums
{
    public enum RootErrorComponent
    {
        Unknown,
        WebClient,
        Portal,
        Portal2,
        Portal2SessionService,
        FlowServer
    }
}
