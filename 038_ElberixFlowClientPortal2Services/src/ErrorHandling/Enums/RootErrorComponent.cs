/*
 * The component an error is blamed on; ResponseValidator casts raw numbers into it.
 */
namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums
{
    public enum RootErrorComponent
    {
        Portal2,
        Portal2SessionService,
        FlowServer
    }
}
