/*
 * Abstract base for the portal's exceptions: derived classes pass the message to Exception and
 * fill ErrorResponse in their constructors, since its setter is protected.
 */
namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    using System;
    using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;
   
    public abstract class NcException : Exception, INcException
    {
        protected NcException(string message) : base(message)
        {
            
        }
        
        /// <inheritdoc />
        public ErrorResponse ErrorResponse { get; protected set; }
    }
}
