/*
 * Runs a task, or a function that starts one, and reports the outcome as a Response. The F
 * variants report it as either the value or a Failure.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using System;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Exceptions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IExceptionCatcher
    {
        Task<Response> Run(Task task);
        Task<Response> RunAsync(Func<Task> task);
        
        Task<Either<T, Failure>> RunF<T>(Task<T> task);
        Task<Either<T, Failure>> RunAsyncF<T>(Func<Task<T>> task);
    }
}
