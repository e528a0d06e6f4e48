/*
 * Lists request targets; ErrorResponse keeps the chosen member's name as text.
 */
namespace Elberix.Flow.Client.Portal2.Misc.Enums
{
    public enum RequestTarget
    {
        WebClient,
        Portal,
        Portal2,
        FlowServer,
        Portal2SessionService
    }
}
