/*
 * Read side of the home screen. Menus are reached through a path of keys: a MenuId, then an int
 * category id within that menu, then an int item id within that category; most item queries take
 * all three. Inboxes and their tasks are reached by InboxId and InboxTaskId instead.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeViewQuerist
{
    IEnumerable<MenuId> MenuIds { get; }
    string TitleOfMenu(MenuId menuId);
    IEnumerable<int> CategoriesInMenu(MenuId menuId);
    /// <summary>
    /// A category may have no title, so this returns an optional rather than a string.
    /// </summary>
    IMaybe<string> TitleOfCategory(MenuId menuId, int categoryId);
    IEnumerable<int> ItemsInCategory(MenuId menuId, int categoryId);
    /// <summary>
    /// Decides whether the same three keys should then be read with IdentityOfWorkflow or with
    /// IdentityOfInbox.
    /// </summary>
    HomeViewMenuItemType TypeOfItem(MenuId menuId, int categoryId, int itemId);
    string TitleOfItem(MenuId menuId, int categoryId, int itemId);
    string DescriptionOfItem(MenuId menuId, int categoryId, int itemId);
    string IconStringOfItem(MenuId menuId, int categoryId, int itemId);
    Guid IdentityOfWorkflow(MenuId menuId, int categoryId, int itemId);
    int BadgeValueOfInbox(InboxId inboxId);
    string ThemeColorHexCodeOfWorkflow(MenuId menuId, int categoryId, int itemId);
    bool IsWorkflowPaused(MenuId menuId, int categoryId, int itemId);
    IMaybe<OfflineAttention> OfflineAttentionMessage();
    /// <summary>
    /// Empty when no job has been started for the workflow; the started and inbox-task variants
    /// return a JobId, while the navigation querist returns a Guid.
    /// </summary>
    IMaybe<JobId> JobIdOfStartedWorkflow(Guid workflowId);
    InboxId IdentityOfInbox(MenuId menuId, int categoryId, int itemId);
    IMaybe<JobId> JobIdOfStartedInboxTask(InboxId inboxId, InboxTaskId taskId);
    string IconStringOfInboxTask(InboxId inboxId, InboxTaskId taskId);
    DateTime TimeStampOfInboxTask(InboxId inboxId, InboxTaskId taskId);
    IEnumerable<InboxTaskId> TasksInInbox(InboxId inboxId);
    string TitleOfInboxTask(InboxId inboxId, InboxTaskId taskId);
    string DescriptionOfInboxTask(InboxId inboxId, InboxTaskId taskId);
    bool IsInboxTaskStarred(InboxId inboxId, InboxTaskId taskId);
    bool IsInboxTaskImportant(InboxId inboxId, InboxTaskId taskId);
    bool IsInboxItemConsumed(InboxId inboxId, InboxTaskId taskId);
    string ThemeColorOfInboxTask(InboxId inboxId, InboxTaskId taskId);
    /// <summary>
    /// Takes a plain Guid, unlike the other inbox queries, which take an InboxId.
    /// </summary>
    bool InboxExist(Guid inboxId);
    bool IsWebClient();
    string ThemeColorHexCodeForBanner();
    string ThemeColorHexCodeOfInbox(InboxId inboxId);
    string TitleOfInbox(InboxId inboxId);
}
