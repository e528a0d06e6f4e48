/*
 * Runs an async action through the shared runner and collapses bursts of calls into one pending
 * slot, so each new argument overwrites the one before it if that one has not been taken yet. For
 * example, if B and C arrive while A is executing, B is overwritten and only C runs next. The
 * first call that finds no drain active creates the completion source and starts the loop. Later
 * callers share that source until the slot is empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

internal sealed class CoalescingPresenterAction<T> : IPresenterAction<T> {
    public CoalescingPresenterAction(Func<T, Task> execute, PresenterActionRunner runner) {
        _execute = execute;
        _runner = runner;
    }

    public Task ExecuteAsync(T argument) {
        return Enqueue(argument).Task;
    }

    public void Start(T argument) {
        Enqueue(argument);
    }

    private TaskCompletionSource Enqueue(T argument) {
        bool startDrain;
        TaskCompletionSource drained;

        lock (_lock) {
            _pending = argument;
            _hasPending = true;

            startDrain = _drained == null;
            drained = _drained ??= new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        if (startDrain) {
            _runner.Start(() => DrainAsync(drained));
        }

        return drained;
    }

    private async Task DrainAsync(TaskCompletionSource drained) {
        while (TryTakePending(out var argument)) {
            await _runner.RunWithErrorLogging(() => _execute(argument));
        }

        drained.SetResult();
    }

    private bool TryTakePending(out T argument) {
        lock (_lock) {
            argument = _pending;
            // Clears the slot so the pending field no longer holds the taken argument.
            _pending = default!;

            if (!_hasPending) {
                // Resetting under the same lock as Enqueue means an argument that arrives after
                // this point starts a new drain and is not missed.
                _drained = null;
                return false;
            }

            _hasPending = false;
            return true;
        }
    }

    private readonly Func<T, Task> _execute;
    private readonly PresenterActionRunner _runner;
    private readonly Lock _lock = new();

    private T _pending = default!;
    private bool _hasPending;
    private TaskCompletionSource? _drained;
}
