/*
 * Maps any ProgrammerSanityException to a 502 HttpWebException blamed on FlowServer, keeping its
 * message. It returns silently for other types so the service loop moves on.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForProgrammerSanityException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is ProgrammerSanityException))
            {
                return;
            }

            throw new HttpWebException(ex.Message, (int) HttpStatusCode.BadGateway)
            {
                RootErrorComponent = RootErrorComponent.FlowServer
            };
        }
    }
}
