/*
 * Lets an awaited response task finish through a dispatcher, so an async call chain ends with a
 * CommandResult.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

namespace ElbeRix.Flow.Client.Presenter.Services
{
    public static class ErrorDispatcherExtensions
    {
        /// <summary>
        /// Exceptions from the task propagate through await; the dispatcher only sees completed
        /// responses.
        /// </summary>
        public static async Task<CommandResult> RunBy(this Task<Response> task, IErrorDispatcher dispatcher)
        {
            return dispatcher.DispatchOnError(await task);
        }
    }
}
