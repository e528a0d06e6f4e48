/*
 * Lets exceptions expose the ErrorResponse that describes their failure.
 */
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public interface INcException
    {
        ErrorResponse ErrorResponse { get;}
    }
}
