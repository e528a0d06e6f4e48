/*
 * Remembers an expanded or collapsed state for each Guid id, with one call clearing every stored
 * state.
 */
using System;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    public interface IUserStepExpandedProvider
    {
        bool IsExpanded(Guid id);

        void PutExpandState(Guid id, bool expandedState);

        void ClearExpandedStates();
    }
}
