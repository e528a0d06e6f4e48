using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace ElbeRix.Flow.Client.Presenter.Shared;

/// <summary>
/// This class implements <see cref="IPublisher"/>. It publishes events directly to subscribed actions.
/// It keeps weak references to the subscribed actions, which means that registered actions
/// can still be garbage collected. Use this class only for dependency injection of <see cref="IPublisher"/> if you
/// know it is safe.
/// </summary>
public class WeakReceiver: IPublisher, ISubscribable {
    /// <summary>
    /// Dead entries are collected during the loop and removed afterwards, so the dictionary is not
    /// modified while it is being enumerated.
    /// </summary>
    public void Publish() {
        var deadReferences = new List<int>();
        
        foreach (var pair in _actions) {
            if (pair.Value.TryGetTarget(out var action)) {
                action();
            } else {
                deadReferences.Add(pair.Key);
            }
        }
        
        foreach (var key in deadReferences) {
            _actions.TryRemove(key, out _);
        }
    }
    
    /// <summary>
    /// Each subscription gets its own key, so distinct actions never replace each other; an action
    /// that is already subscribed and still alive is not added again.
    /// </summary>
    public void Subscribe(Action action) {
        foreach (var reference in _actions.Values) {
            if (reference.TryGetTarget(out var existing) && existing == action) {
                return;
            }
        }
        _actions.TryAdd(Interlocked.Increment(ref _nextKey), new WeakReference<Action>(action));
    }

    private int _nextKey;

    private readonly ConcurrentDictionary<int, WeakReference<Action>> _actions = [];
}
