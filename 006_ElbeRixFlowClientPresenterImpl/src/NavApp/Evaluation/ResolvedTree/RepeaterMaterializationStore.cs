/*
 * Keeps one materialization state per repeater id, so any build given the same store instance sees
 * the state that earlier builds left in it.
 */
using System.Collections.Generic;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.Materialization;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;

internal sealed class RepeaterMaterializationStore
{
    private readonly Dictionary<string, RepeaterMaterializationState> _states = new();

    /// <summary>
    /// Repeated calls with one id return the same state object; an unknown id gets a new state that
    /// is stored before it is returned.
    /// </summary>
    public RepeaterMaterializationState GetOrCreate(string repeaterId)
    {
        if (!_states.TryGetValue(repeaterId, out var state))
        {
            state = new RepeaterMaterializationState();
            _states[repeaterId] = state;
        }

        return state;
    }

    /// <summary>
    /// Unlike GetOrCreate this never adds an entry, so false means GetOrCreate has not yet been
    /// called for that id.
    /// </summary>
    public bool TryGet(string repeaterId, out RepeaterMaterializationState state) =>
        _states.TryGetValue(repeaterId, out state!);
}
