/*
 * Runs tasks and turns any exception they throw into a Failure, either inside a Response or as the
 * right side of an Either.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class ExceptionCatcher : IExceptionCatcher
    {
        public Task<Response> Run(Task task) => Try(task);

        public Task<Response> RunAsync(Func<Task> task) => Try(task());
        
        public Task<Either<T, Failure>> RunAsyncF<T>(Func<Task<T>> task) => RunF(task());

        private async Task<Response> Try(Task task)
        {
            try
            {
                await task;
                return Response.OK();
            }
            catch (Exception e)
            {
                return Response.Failure(ConsequenceForException(e));
            }
        }

        /// <summary>
        /// The checks run in a fixed order: inactive sitting, then invalid sitting, then basic
        /// unauthorized access, then a general message. An exception that matches several flags
        /// therefore gets the first matching failure. Exceptions of any other type fall back to a
        /// generic error message.
        /// </summary>
        private Failure ConsequenceForException(Exception ex)
            => ex is FlowClientUserMessageException e
               ? (e.IsInactiveSittingError
                  ? Failure.WithThief()
                  : e.IsInvalidSittingError
                      ? Failure.WithLoggedOut(e.Message)
                      : e.IsBasicUnauthorizedAccessError
                          ? Failure.WithAuthChallenge(HttpAuthenticationType.Basic)
                          : Failure.WithFlowClientErrorMessage(e.Message, e.DetailText, e.TechnicalInfo))
               : Failure.WithErrorMessage(ex);
        
        public async Task<Either<T, Failure>> RunF<T>(Task<T> task)
        {
            try
            {
                // The T result and the Failure are each converted into the Either, with success on
                // the left and failure on the right.
                return await task;
            }
            catch (Exception ex)
            {
                return ConsequenceForException(ex);
            }
        }
    }
}
