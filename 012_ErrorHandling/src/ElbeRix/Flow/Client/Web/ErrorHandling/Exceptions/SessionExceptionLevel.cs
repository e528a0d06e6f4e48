/*
 * InactiveSitting is the zero value; the checker maps it to 403 and InvalidSitting to 401.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    public enum SessionExceptionLevel
    {
        InactiveSitting, 
        InvalidSitting
    }
}
