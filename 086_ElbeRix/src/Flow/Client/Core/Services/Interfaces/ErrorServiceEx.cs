/*
 * Extension methods that run an async delegate, a synchronous action or an already started task,
 * catch any exception it throws, and hand it to IErrorService.ReportError with the view model and
 * the optional message and positive strings. Each returns the caught exception, or null on
 * success, so callers can branch on failure without their own try/catch. Reporting is awaited with
 * ConfigureAwait(false), so the caller may resume off its original context after a failure.
 */
using System;
using System.Threading.Tasks;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using ElbeRix.Flow.Client.Core.Messages;
using ElbeRix.Flow.Client.Core.Services;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace ElbeRix.Flow.Client.Core.Services.Interfaces
{
    public static class ErrorServiceEx
    {
        public static async Task<Exception> ReportOnError(this IErrorService errorService, IMvxViewModel vm,
                                                           Func<Task> func, string message = null, string positive = null)
        {
            // Stays null unless the delegate throws, which is how the null return signals success.
            Exception ex = null;
            try
            {
                await func();
            }
            catch (Exception e)
            {
                ex = e;
            }
            if (ex != null)
            {
                if (vm is ExecutionViewModel)
                    await errorService.ReportError(vm, ex, message, positive).ConfigureAwait(false);
                else
                    await errorService.ReportError(vm, ex, message, positive).ConfigureAwait(false);
            }
            return ex;
        }

        public static async Task<Exception> ReportOnError(this IErrorService errorService, IMvxViewModel vm,
                        Action func, string message = null, string positive = null)
        {
            Exception ex = null;
            try
            {
                // The action runs synchronously, so the method only yields when a failure has to
                // be reported.
                func();
            }
            catch (Exception e)
            {
                ex = e;
            }
            if (ex != null)
                await errorService.ReportError(vm, ex, message, positive).ConfigureAwait(false);
            return ex;
        }

        public static async Task<Exception> ReportOnError<T>(this IErrorService errorService, IMvxViewModel vm,
            Task<T> task, string message = null, string positive = null)
        {
            Exception ex = null;
            try
            {
                // The task was created and started by the caller; awaiting it here only observes
                // the outcome, and await rethrows the first inner exception of a faulted task.
                await task;
            }
            catch (Exception e)
            {
                ex = e;
            }
            if (ex != null)
                await errorService.ReportError(vm, ex, message, positive).ConfigureAwait(false);
            return ex;
        }
    }
}
