/*
 * Declares how middleware turns a caught exception into the portal's INcException form and pulls
 * the first exception out of an aggregate exception.
 */
using Elberix.Flow.Client.Portal2.Misc.Exceptions;

namespace Elberix.Flow.Client.Portal2.Web.Api.ErrorHandling;

public interface IMiddlewareExceptionMapper
{
    INcException CreateNcException(Exception exception);
    Exception GetFirstExceptionFromAggregateException(Exception exception);
}
