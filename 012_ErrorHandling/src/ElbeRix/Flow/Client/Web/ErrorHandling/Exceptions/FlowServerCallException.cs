/*
 * Carries a message plus optional Details text. ResponseValidator throws it when a Flow server
 * response reports failure.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    using System;

    public class FlowServerCallException : Exception
    {
        public string Details { get; set; }

        public FlowServerCallException(string message) : base(message)
        {
        }
    }
}
