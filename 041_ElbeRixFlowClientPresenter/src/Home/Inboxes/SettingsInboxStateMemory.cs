/*
 * Persists each inbox's view state as a string in the settings store. The key is "inbox_state:"
 * plus the short form of the inbox id.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public class SettingsInboxStateMemory(
	ISettingsStore store,
	IExceptionCaughtLogger logger)
	: IInboxStateMemory
{
	private ISettingsStore Store { get; } = store;
	private IExceptionCaughtLogger Logger { get; } = logger;

	private static string SettingKeyForInbox(Guid inboxId) => $"inbox_state:{inboxId.ToShortGuid()}";

	public IMaybe<InboxViewState> GetMemorizedState(Guid inboxId)
	{
		// Yields nothing when no string is stored or the parser returns nothing; Flatten merges
		// the nested maybe.
		return Store.GetString(SettingKeyForInbox(inboxId))
			.Select(data => InboxViewStateParser.Read(data, Logger))
			.Flatten();
	}

	public void PutMemorizedState(Guid inboxId, InboxViewState viewState)
	{
		Store.PutString(SettingKeyForInbox(inboxId), InboxViewStateParser.Write(viewState));
	}
}
