using System;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;

namespace Elberix.Flow.Client.Portal2.Web.Api.ErrorHandling
{
    public class MiddlewareExceptionMapper : IMiddlewareExceptionMapper
    {
        public INcException CreateNcException(Exception exception)
        {
            //If the exception is an NcException, that means that the exception was handled somewhere in any of the REST calls, and we can use it
            if (exception is INcException nc)
            {
                return nc;
            }

            //Else that means that we created an exception somewhere without wrapping it in an NcException, so we create a portal exception instead
            return new PortalException(exception);
        }

        /// <summary>
        /// Flatten removes nested AggregateException layers, so InnerException is the first real
        /// failure, and the loop then walks to its innermost cause.
        /// Aggregate(Aggregate(Http(Socket))) yields the Socket exception.
        /// </summary>
        public Exception GetFirstExceptionFromAggregateException(Exception exception)
        {
            var ex = exception;

            //Flatten the exception so we can access all nested exceptions inside AggreggateException
            if (ex is AggregateException doubleEx)
            {
                ex = doubleEx.Flatten().InnerException;

                //Walk down to the innermost exception
                while (ex?.InnerException != null)
                {
                    ex = ex.InnerException;
                }
            }

            // Input that is not an AggregateException is returned unchanged.
            return ex ?? exception;
        }
    }
}
