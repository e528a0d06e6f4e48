/*
 * Components an HttpWebException can name as an error's source; unset, it is WebClient.
 */
namespace ElbeRix.Flow.Client.Web.ErrorHandling.Enums
{
    public enum RootErrorComponent
    {
        WebClient = 0,
        Portal = 1,
        Portal2 = 2,
        FlowServer = 3,
        Portal2SessionService = 4,
        CrmVsOpenJaws = 5
    }
}
