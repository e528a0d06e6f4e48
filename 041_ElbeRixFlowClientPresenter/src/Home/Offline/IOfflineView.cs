/*
 * Offline data screen showing its status, the suitcases and the queue groups, updated either as a
 * whole or one item at a time.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineView
{
    void Initialize(OfflineDataStatus offlineDataStatus, IReadOnlyList<Suitcase> suitcases, IReadOnlyList<QueueGroup> queueGroups);
    void UpdateSuitcases(IReadOnlyList<Suitcase> newSuitcases);
    void UpdateSuitcase(Suitcase suitcase);
    void UpdateQueueGroup(QueueGroup queueGroup);
    void InitializeQueueView(IOfflineQueueViewPresenter presenter, ITransactionStrings transactionStrings);
}
