/*
 * Serializes input update actions into one FIFO queue that a single loop drains through the shared
 * runner. When replacePending is set, a new call replaces the last queued entry if that entry came
 * from the same action, so repeated updates collapse into the newest one. Enqueue starts a drain
 * only when none is active and registers the drain's task with Updates so ApplyPendingAsync can
 * wait for it. Every caller during one drain gets the same task. It fails with the first error
 * seen, while later entries still run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

internal sealed class InputActionQueue {
    public InputActionQueue(InputUpdates updates, PresenterActionRunner runner) {
        Updates = updates;
        _runner = runner;
    }

    public InputUpdates Updates { get; }

    public IInputUpdateAction<T> Create<T>(Func<T, Task> execute, bool replacePending) {
        return new InputAction<T>(this, execute, replacePending);
    }

    private Task Enqueue(Func<Task> execute, Delegate? replacement) {
        bool startDrain;
        TaskCompletionSource drained;

        lock (_lock) {
            var input = new PendingInput(execute, replacement);

            // Only the tail is compared: with [X from action1], calling action1 again replaces X,
            // but with [X from action1, Y from action2] the new entry is appended.
            if (replacement != null &&
                _pending.Last is { } last &&
                ReferenceEquals(last.Value.Replacement, replacement)) {
                last.Value = input;
            } else {
                _pending.AddLast(input);
            }

            startDrain = _drained == null;
            drained = _drained ??= new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Updates.Track(drained.Task);
        }

        if (startDrain) {
            _runner.Start(() => DrainAsync(drained));
        }

        return drained.Task;
    }

    private async Task DrainAsync(TaskCompletionSource drained) {
        Exception? failure = null;

        while (true) {
            PendingInput input;

            lock (_lock) {
                if (_pending.First == null) {
                    _drained = null;

                    if (failure != null) {
                        drained.SetException(failure);
                        // Reading Exception marks the fault as observed, so a task that nobody
                        // awaits, such as one from Start, is not reported as unobserved.
                        _ = drained.Task.Exception;
                    } else {
                        drained.SetResult();
                    }

                    return;
                }

                input = _pending.First.Value;
                _pending.RemoveFirst();
            }

            var inputResult = await _runner.RunWithErrorLogging(input.Execute);
            if (inputResult.TryGetFailure(out var inputFailure)) {
                failure ??= inputFailure;
            }
        }
    }

    private readonly PresenterActionRunner _runner;
    private readonly Lock _lock = new();
    private readonly LinkedList<PendingInput> _pending = [];
    private TaskCompletionSource? _drained;

    private readonly record struct PendingInput(Func<Task> Execute, Delegate? Replacement);

    private sealed class InputAction<T>(
        InputActionQueue queue,
        Func<T, Task> execute,
        bool replacePending
    ) : IInputUpdateAction<T> {
        public InputUpdates Updates => queue.Updates;

        public Task ExecuteAsync(T argument) {
            return queue.Enqueue(() => execute(argument), replacePending ? execute : null);
        }

        public void Start(T argument) {
            _ = ExecuteAsync(argument);
        }
    }
}
