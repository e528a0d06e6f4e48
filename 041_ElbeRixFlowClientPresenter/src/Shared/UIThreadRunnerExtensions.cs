using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared;

/// <summary>
/// Provides extension methods of <see cref="IUIThreadRunner"/>.
/// </summary>
public static class UIThreadRunnerExtensions {
    /// <summary>
    /// Runs the specified action on the UI thread and returns a task 
    /// that completes when the action execution is finished.
    /// </summary>
    /// <param name="uiThreadRunner">The UI thread runner.</param>
    /// <param name="action">The action to run.</param>
    /// <returns>A task that represents the execution of the action on the UI thread.</returns>
    public static Task RunOnUiThread(this IUIThreadRunner uiThreadRunner, Action action) {
        // Wraps the action as a function returning a dummy value so both overloads share one
        // completion path.
        return RunOnUiThread(uiThreadRunner, () => {
            action();
            return true;
        });
    }
    
    /// <summary>
    /// Runs the specified action on the UI thread and returns a <see cref="Task{T}"/> 
    /// containing the action’s return value once execution is complete.
    /// </summary>
    /// <typeparam name="T">The type of the action’s return value.</typeparam>
    /// <param name="uiThreadRunner">The UI thread runner.</param>
    /// <param name="action">The function to run.</param>
    /// <returns>
    /// A task that represents the execution of the function on the UI thread.
    /// The task result contains the function’s return value.
    /// </returns>
    /// <exception cref="Exception">
    /// Thrown when the specified function throws an exception.
    /// </exception>
    public static Task<T> RunOnUiThread<T>(this IUIThreadRunner uiThreadRunner, Func<T> action) {
        // Continuations run asynchronously so awaiting code does not resume inline on the UI
        // thread inside TrySetResult.
        TaskCompletionSource<T> completionSource = new(TaskCreationOptions.RunContinuationsAsynchronously);
        
        uiThreadRunner.Run(() => {
            try {
                // An exception thrown by the function faults the returned task instead of escaping
                // into the UI thread runner.
                completionSource.TrySetResult(action());
            } catch (Exception e) {
                completionSource.TrySetException(e);
            }
        });
        
        return completionSource.Task;
    }
    
    /// <summary>
    /// Runs an asynchronous lambda function that returns a <see cref="Task{T}"/> on the
    /// UI thread (main thread) and returns its <see cref="Task{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the action’s return value.</typeparam>
    /// <param name="uiThreadRunner">The UI thread runner.</param>
    /// <param name="action">The asynchronous lambda function to run.</param>
    /// <returns>
    /// A task that represents the execution of the asynchronous lambda on the UI thread.
    /// The task result contains the lambda function’s return value.
    /// </returns>
    public static Task<T> RunOnUiThreadAsync<T>(this IUIThreadRunner uiThreadRunner, Func<Task<T>> action) {
        var completionSource = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        
        // The lambda is async void because the runner takes an Action; every exception, including
        // one after an await, must be caught here or it would be raised with no task to observe
        // it.
        uiThreadRunner.Run(async void () => {
            try {
                // The task completes only when the awaited task finishes, not when the lambda
                // first yields.
                completionSource.TrySetResult(await action());
            } catch (Exception e) {
                completionSource.TrySetException(e);
            }
        });
        
        return completionSource.Task;
    }
}
