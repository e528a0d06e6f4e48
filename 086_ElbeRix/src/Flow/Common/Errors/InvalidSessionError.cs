/*
 * Serializable counterpart of InvalidSessionException that also carries the rejected session Guid.
 * The Guid is copied in at construction and handed back when ToException rebuilds the exception.
 */
using System;
using ElbeRix.Flow.Common.Exceptions;

namespace ElbeRix.Flow.Common.Errors
{
    public class InvalidSessionError : FlowError
    {
        public Guid Token { get; set; }

        [Obsolete("Only for serialization", true)]
        public InvalidSessionError()
        {

        }

        public InvalidSessionError(InvalidSessionException ex)
            : base(ex)
        {
            this.Token = ex.Token;
        }
    }
}
