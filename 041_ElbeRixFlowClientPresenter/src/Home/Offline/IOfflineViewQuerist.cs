/*
 * Read side of the offline screen. Suitcases are keyed by Guid, queue groups by a string id that
 * IdOfQueueGroup gives for each index from zero to below NumberOfQueueGroups(), and queue items by
 * that group id together with the item id.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineViewQuerist
{
    /// <summary>
    /// Empty when the suitcase has no download date.
    /// </summary>
    IMaybe<DateTime> DownloadDateOfSuitcase(Guid id);
    string IconOfSuitcase(Guid id);
    string IconOfQueueGroup(string id);
    int NumberOfQueueGroups();
    SuitcaseStatus StatusOfSuitcase(Guid id);
    string TitleOfSuitcase(Guid id);
    string TitleOfQueueItem(string groupId, string itemId);
    IEnumerable<Guid> SuitcaseIds();
    string IdOfQueueGroup(int index);
    string NameOfQueueGroup(string id);
    IEnumerable<string> ItemIdsInGroup(string groupId);
    TransactionStatus StatusOfQueueItem(string groupId, string itemId);
    DateTime TimestampOfQueueItem(string groupId, string itemId);
    DateTime LastModifiedDateOfQueueGroup(string id);
    string ErrorMessageOfQueueItem(string groupId, string item);
}
