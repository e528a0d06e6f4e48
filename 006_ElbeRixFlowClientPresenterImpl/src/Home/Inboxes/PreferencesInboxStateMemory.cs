using System;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Inboxes
{
    /// <summary>
    /// Keeps each inbox's sort, search and calendar day in the preferences store, one string per
    /// inbox written by InboxViewStateParser; a stored value that no longer parses reads as
    /// nothing (the failure is logged).
    /// </summary>
    public class PreferencesInboxStateMemory : IInboxStateMemory
    {
        private const string KeyPrefix = "inbox_view_state_";
        private readonly IPreferencesStore _store;
        private readonly IExceptionCaughtLogger _logger;

        public PreferencesInboxStateMemory(IPreferencesStore store, IExceptionCaughtLogger logger)
        {
            _store = store;
            _logger = logger;
        }

        public IMaybe<InboxViewState> GetMemorizedState(Guid inboxId) =>
            _store.GetString(KeyPrefix + inboxId.ToString("N")).Bind(data => InboxViewStateParser.Read(data, _logger));

        public void PutMemorizedState(Guid inboxId, InboxViewState viewState) =>
            _store.PutString(KeyPrefix + inboxId.ToString("N"), InboxViewStateParser.Write(viewState));
    }
}
