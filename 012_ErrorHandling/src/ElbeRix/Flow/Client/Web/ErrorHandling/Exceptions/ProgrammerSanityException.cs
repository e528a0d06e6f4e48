/*
 * Plain exception that the error service turns into a 502 response blamed on FlowServer.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    using System;

    public class ProgrammerSanityException : Exception
    {
        public ProgrammerSanityException(string message) : base(message)
        {
        }
    }
}
