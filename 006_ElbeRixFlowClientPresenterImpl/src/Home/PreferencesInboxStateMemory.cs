using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Preferences;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home
{
    /// <summary>
    /// Each inbox's last sort mode, search and day, kept in the preferences under the inbox id.
    /// </summary>
    public class PreferencesInboxStateMemory(IPreferencesStore store, IExceptionCaughtLogger logger) : IInboxStateMemory
    {
        private static string Key(Guid inboxId) => "InboxState_" + inboxId;

        public IMaybe<InboxViewState> GetMemorizedState(Guid inboxId) =>
            store.GetString(Key(inboxId)).Bind(data => InboxViewStateParser.Read(data, logger));

        public void PutMemorizedState(Guid inboxId, InboxViewState viewState) =>
            store.PutString(Key(inboxId), InboxViewStateParser.Write(viewState));
    }
}
