/*
 * Base class for bridges that run work through an IExceptionCatcher, so that exceptions come back
 * as values instead of being thrown. Results are returned either as a Response or as an optional
 * value.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public abstract class Bridge
    {
        private readonly IExceptionCatcher _errorHandler;

        protected Bridge(IExceptionCatcher errorHandler)
        {
            _errorHandler = errorHandler;
        }
        
        /// <summary>
        /// The delegate runs on the thread pool. Left keeps only the success value, so a failure
        /// becomes an empty maybe and its details are dropped here.
        /// </summary>
        protected async Task<IMaybe<T>> AsyncFunc<T>(Func<T> func)
            => (await _errorHandler.RunF(Task.Run(func))).Left();

        /// <summary>
        /// Same as the synchronous overload, but the delegate produces its own task, so it is not
        /// moved to the thread pool.
        /// </summary>
        protected async Task<IMaybe<T>> AsyncFunc<T>(Func<Task<T>> func)
            => (await _errorHandler.RunAsyncF(func)).Left();

        protected async Task<Response> AsyncTask(Func<Task> task)
            => await _errorHandler.RunAsync(task);

        protected async Task<Response> AsyncAction(Action action)
            => await _errorHandler.Run(Task.Run(action));
        
        /// <summary>
        /// The whole async operation runs inside a root time measurement, and any exception is
        /// reported as a failed Response.
        /// </summary>
        protected async Task<Response> AsyncTaskWithTimeMeasurement(Func<TimeMeasurement, Task> func)
            => await AsyncTask(() => RootTimeMeasurement.MeasureAsync(func));
    }
}
