/*
 * Tracks running update tasks and child trackers so callers can wait until queued input updates,
 * here and in every registered descendant, have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

/// <summary>
/// Tracks pending input update actions so they can be awaited.
/// </summary>
public sealed class InputUpdates {
    public InputUpdates CreateChild() {
        var child = new InputUpdates();
        Register(child);
        return child;
    }

    public void Register(InputUpdates inputs) {
        // Ignoring self-registration keeps ApplyPendingAsync from calling itself on its own
        // instance without end.
        if (ReferenceEquals(inputs, this)) {
            return;
        }

        lock (_lock) {
            _children.Add(inputs);
        }
    }

    internal void Track(Task update) {
        lock (_lock) {
            // Pruning finished tasks on each Track keeps the set down to running ones.
            _pending.RemoveWhere(task => task.IsCompleted);
            _pending.Add(update);
        }
    }

    /// <summary>
    /// Loops because finished work may have tracked more tasks. It returns only once a fresh
    /// snapshot is all successfully complete, and a faulted task makes WhenAll throw out of the
    /// loop.
    /// </summary>
    public async Task ApplyPendingAsync() {
        while (true) {
            Task[] pending;
            InputUpdates[] children;

            lock (_lock) {
                _pending.RemoveWhere(task => task.IsCompleted);
                pending = _pending.ToArray();
                children = _children.ToArray();
            }

            var tasks = pending
                .Concat(children.Select(child => child.ApplyPendingAsync()))
                .ToArray();

            if (tasks.All(task => task.IsCompletedSuccessfully)) {
                return;
            }

            await Task.WhenAll(tasks);
        }
    }

    private readonly Lock _lock = new();
    private readonly HashSet<Task> _pending = [];
    private readonly HashSet<InputUpdates> _children = [];
}
