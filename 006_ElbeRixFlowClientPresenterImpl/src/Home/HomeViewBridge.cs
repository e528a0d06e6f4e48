/*
 * Adapts a RuntimeSession to the home screen's query and mutation interfaces. Queries walk the
 * session's menus, categories, items and inboxes by position or id, and mutations start, take or
 * stop jobs and then persist the session through the IExecutionSessionSaver. Asynchronous work
 * goes through the AsyncTask helpers of the Bridge base class, which hand back a Response. A
 * category is addressed by its index in a menu, with -1 standing for the uncategorized items, and
 * an item by its position in that category's visible list. Inbox objects are cached per InboxId
 * after their first lookup, and Reload empties that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Menu;
using Inbox = ElbeRix.Flow.Client.Runtime.Menu.Inbox;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Json.JsonWrappers;
using Newtonsoft.Json;
using System.IO;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home
{
    public class HomeViewBridge : Bridge, IHomeViewQuerist, IHomeViewMutator<Response>
    {
        #region state

        private readonly RuntimeSession _session;
        private readonly ILogoStore _logoStore;
        private readonly IExecutionSessionSaver _sessionSaver;
        private readonly IPushTokenService _pushTokenService;
        private readonly IAuthenticationResolver _authenticationResolver;
        /// <summary>
        /// Filled lazily by GetInbox and emptied on every Reload, whatever its outcome, so lookups
        /// after a reload search the session's menus again.
        /// </summary>
        private readonly Dictionary<InboxId, Inbox> _inboxes;

        #endregion


        /// <summary>
        /// The exception catcher goes to the Bridge base, and the inbox cache starts empty.
        /// </summary>
        public HomeViewBridge(
            RuntimeSession session,
            IExceptionCatcher errorHandler,
            ILogoStore logoStore,
            IExecutionSessionSaver sessionSaver,
            IPushTokenService pushTokenService,
            IAuthenticationResolver authenticationResolver)
            : base(errorHandler)
        {
            _session = session;
            _logoStore = logoStore;
            _sessionSaver = sessionSaver;
            _pushTokenService = pushTokenService;
            _authenticationResolver = authenticationResolver;
            _inboxes = new Dictionary<InboxId, Inbox>();
        }


        private bool ServerSupportsLogos()
        {
            // A logo download is only attempted against servers of version 6.6.0 or later.
            return _session.FlowSession.IsServerAtLeast(6, 6, 0);
        }


        /// Stops all executions and reloads the menus, inter alia.
        public async Task<Response> Reload()
        {
            // The steps run in order, and each later step runs only if the earlier one succeeded:
            // menus and executions first, then the logo, then the suitcases.
            var response = await AsyncTaskWithTimeMeasurement(t => _session.ReloadMenusAndExecutions(t, _authenticationResolver));
            if (response.IsSuccess())
            {
                response = await RefreshLogo();
                if (response.IsSuccess())
                {
                    response = await RefreshSuitcases();
                }
            }
            // The inbox cache is emptied whether or not the steps succeeded, so GetInbox looks
            // inboxes up again in the session's current menus.
            _inboxes.Clear();
            if (response.IsSuccess())
            {
                // The session is persisted only when every step succeeded; a failed Response is
                // returned without saving.
                await _sessionSaver.SaveRunTimeSessionAsync();
            }
            return response;
        }


        private Task<Response> RefreshSuitcases()
        {
            return AsyncTask(() =>
            {
                return _session.ReloadSuitcases();
            });
        }


        private Task<Response> RefreshLogo()
        {
            return AsyncTask(async () =>
            {
                // Skipped when the server is older than 6.6.0 or a logo is already stored, so a
                // stored logo is not downloaded again on later reloads.
                if (ServerSupportsLogos() && !_logoStore.ContainsLogo())
                {
                    // The downloader hands over a stream, and its contents are copied into the
                    // stream that the logo store provides.
                    await _session.CreateBrandingThemeDownloader().TryDownloadLogo(stream =>
                    {
                        _logoStore.SaveLogo(async s =>
                        {
                            await stream.CopyToAsync(s);
                        });
                    });
                }
            });
        }


        public Task<Response> StartWorkflow(Guid workflowId)
        {
            return AsyncTask(async () =>
            {
                // Uses StartOrResumeLocalJob, whereas RestartWorkflow calls StartLocalJob.
                var job = await _session.StartOrResumeLocalJob(workflowId);
                if (job.IsAtBOW)
                {
                    // bow marker not executed yet
                    await _sessionSaver.SaveRunTimeSessionAsync();
                }
            });
        }


        public Task<Response> StartWorkflow(Guid workflowId, IDictionary<string, string> parameters)
        {
            return AsyncTask(async () =>
            {
                // Every parameter value becomes a StringTrinket under the same key, e.g. {"id":
                // "7"} becomes a dictionary whose "id" entry holds a StringTrinket of "7".
                var initialParams = parameters.ToDictionary(kv => kv.Key, kv => (Trinket)StringTrinket.Create(kv.Value));
                var job = await _session.StartLocalJob(workflowId, new TrinketDictionary(initialParams));
                if (job.IsAtBOW)
                {
                    // bow marker not executed yet
                    await _sessionSaver.SaveRunTimeSessionAsync();
                }
            });
        }


        public Task<Response> StartWorkflow(Guid workflowId, string data, IDictionary<string, string> parameters)
        {
            return AsyncTask(async () =>
            {
                // A null or empty data string yields an empty dictionary; otherwise the JSON is
                // read into trinkets.
                var initialParams = await ConvertData(data);
                // The parameters are used only alongside non-empty data, where they go in as one
                // RecordTrinket under "OperationInput"; when data is null or empty, the parameters
                // are dropped.
                if (!string.IsNullOrEmpty(data) && parameters != null)
                {
                    initialParams.Add("OperationInput", new RecordTrinket(parameters.Keys, parameters.Values.Select(StringTrinket.Create)));
                }
                var job = await _session.StartLocalJob(workflowId, new TrinketDictionary(initialParams));
                if (job.IsAtBOW)
                {
                    // bow marker not executed yet
                    await _sessionSaver.SaveRunTimeSessionAsync();
                }
            });
        }


        private async Task<TrinketDictionary> ConvertData(string data)
        {
            var converter = new JsonTrinketConverter(null, null);
            if (string.IsNullOrEmpty(data))
            {
                return new TrinketDictionary();
            }
            // Parses the whole string through a Newtonsoft JsonTextReader wrapped for the
            // converter.
            return await converter.ReadJson(new JsonReaderWrapper(new JsonTextReader(new StringReader(data))));
        }


        public IEnumerable<MenuId> MenuIds
        {
            // Each menu's identifier is wrapped in a MenuId, in the session's menu order.
            get { return _session.Menus.Menus.Select(m => new MenuId(m.Identifier)); }
        }


        public string TitleOfMenu(MenuId menuId)
        {
            return _session.Menus[menuId].Title;
        }


        public IEnumerable<int> CategoriesInMenu(MenuId menuId)
        {
            var menu = _session.Menus[menuId];
            var startB = 0;
            // endB is the count passed to Enumerable.Range, not an end index.
            var endB = menu.Categories.Count;
            if (menu.UncategorizedItems.Any())
            {
                // -1 is representative for the "uncategorized" category
                startB = -1;
                endB += 1;
            }
            // Example: a menu with 3 categories yields 0, 1, 2; if it also has uncategorized
            // items, the start becomes -1 and the count 4, yielding -1, 0, 1, 2.
            return Enumerable.Range(startB, endB);
        }


        public IMaybe<string> TitleOfCategory(MenuId menuId, int categoryId)
        {
            // Returns no value for the uncategorized category -1; a real category with a null
            // title gives an empty string.
            return Actually.If(!IsUncategorized(categoryId), () => _session.Menus[menuId].Categories[categoryId].Title ?? string.Empty);
        }


        public string TitleOfItem(MenuId menuId, int categoryId, int itemId)
        {
            return GetItem(menuId, categoryId, itemId).Title;
        }


        public string DescriptionOfItem(MenuId menuId, int categoryId, int itemId)
        {
            return GetItem(menuId, categoryId, itemId).Description;
        }


        public HomeViewMenuItemType TypeOfItem(MenuId menuId, int categoryId, int itemId)
        {
            // Any item that is not a StartableWorkflow is reported as an inbox.
            return GetItem(menuId, categoryId, itemId) is StartableWorkflow
                ? HomeViewMenuItemType.Workflow
                : HomeViewMenuItemType.Inbox;
        }


        public string IconStringOfItem(MenuId menuId, int categoryId, int itemId)
        {
            return GetItem(menuId, categoryId, itemId).IconString;
        }


        public Guid IdentityOfWorkflow(MenuId menuId, int categoryId, int itemId)
        {
            return GetItem(menuId, categoryId, itemId).Cast<StartableWorkflow>().Identity;
        }


        public int BadgeValueOfInbox(InboxId inboxId)
        {
            // Counts the inbox's tasks not yet consumed, e.g. 5 tasks of which 2 are consumed give
            // a badge of 3.
            return GetInbox(inboxId)
                .ResumableWorkflows
                .Count(e => !e.IsConsumed);
        }


        public IEnumerable<int> ItemsInCategory(MenuId menuId, int categoryId)
        {
            // Yields the positions 0 to n-1 of the visible items, which are the itemId values the
            // other item queries accept.
            return GetItems(menuId, categoryId).Select((i, n) => n);
        }


        public string ThemeColorHexCodeOfWorkflow(MenuId menuId, int categoryId, int itemId)
        {
            return GetItem(menuId, categoryId, itemId).Cast<StartableWorkflow>().ThemeColor;
        }


        public bool IsWorkflowPaused(MenuId menuId, int categoryId, int itemId)
        {
            return GetItem(menuId, categoryId, itemId).Cast<StartableWorkflow>().IsRunning;
        }


        public IMaybe<OfflineAttention> OfflineAttentionMessage()
        {
            // The checks run in priority order and the first match wins. Queue errors give an
            // error attention. Otherwise a suitcase without contents, or else one whose contents
            // have expired, gives the same expired-data warning.
            if (_session.HasQueueErrors())
            {
                return Actually.Yes(new OfflineAttention(OfflineAttentionType.ErrorAttention,
                    _session.FlowSession.Translations.OfflineTransactionsHaveErrors));
            }

            if (_session.Suitcases.Any(s => !s.HasContents))
            {
                return Actually.Yes(new OfflineAttention(OfflineAttentionType.Warning,
                    _session.FlowSession.Translations.OfflineDataExpired));
            }

            if (_session.Suitcases.Any(s => s.HasContents && s.ContentsOrNull.IsExpired))
            {
                return Actually.Yes(new OfflineAttention(OfflineAttentionType.Warning,
                    _session.FlowSession.Translations.OfflineDataExpired));
            }

            return Actually.No<OfflineAttention>();
        }


        public IMaybe<JobId> JobIdOfStartedWorkflow(Guid workflowId)
        {
            // Empty when the session reports no running job id for the workflow.
            return Actually.FromNullable(_session.GetRunningJobIdByWorkflowId(workflowId)).Select(id => new JobId(id));
        }


        private IReadOnlyList<WorkflowMenuItem> GetItems(MenuId menuId, int categoryId)
        {
            // Both branches use the visible item lists, so itemId counts only visible items.
            return IsUncategorized(categoryId)
                ? _session.Menus[menuId].VisibleUncategorizedItems
                : _session.Menus[menuId].Categories[categoryId].VisibleItems;
        }


        private Inbox FindInbox(InboxId inboxId)
        {
            // Enumerable.First throws InvalidOperationException when no inbox in any menu has the
            // id.
            return _session.Menus.AllInboxes.First(i => i.Identifier == inboxId);
        }


        private Inbox GetInbox(InboxId inboxId)
        {
            // Inboxes found through FindInbox are kept in _inboxes, so repeated queries reuse them
            // until Reload clears the cache.
            return _inboxes.GetOrAdd(inboxId, FindInbox);
        }


        private WorkflowMenuItem GetItem(MenuId menuId, int categoryId, int itemId)
        {
            return GetItems(menuId, categoryId)[itemId];
        }


        private ResumableWorkflow GetInboxItem(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInbox(inboxId)[taskId];
        }


        private bool IsUncategorized(int categoryId)
        {
            // -1 marks the uncategorized category that CategoriesInMenu yields first.
            return categoryId == -1;
        }


        public InboxId IdentityOfInbox(MenuId menuId, int categoryId, int itemId)
        {
            // For items that TypeOfItem reports as Inbox; the item's identifier is wrapped in an
            // InboxId.
            return new InboxId(GetItem(menuId, categoryId, itemId).Cast<Inbox>().Identifier);
        }


        public IMaybe<JobId> JobIdOfStartedInboxTask(InboxId inboxId, InboxTaskId taskId)
        {
            // Empty when the inbox task carries no job id.
            return GetInboxItem(inboxId, taskId).JobId.Select(id => new JobId(id));
        }


        public string IconStringOfInboxTask(InboxId inboxId, InboxTaskId taskId)
        {
            // A null icon string becomes an empty string, as do a null title and a null
            // description in the task queries below.
            return GetInboxItem(inboxId, taskId).IconString ?? string.Empty;
        }


        public DateTime TimeStampOfInboxTask(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).Timestamp;
        }


        public IEnumerable<InboxTaskId> TasksInInbox(InboxId inboxId)
        {
            return GetInbox(inboxId).ResumableWorkflows.Select(r => new InboxTaskId(r.Identifier));
        }


        public string TitleOfInboxTask(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).Title ?? string.Empty;
        }


        public string DescriptionOfInboxTask(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).Description ?? string.Empty;
        }


        public bool IsInboxTaskStarred(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).IsStarred;
        }


        public bool IsInboxTaskImportant(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).IsImportant;
        }


        public bool IsInboxItemConsumed(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).IsConsumed;
        }


        public string ThemeColorOfInboxTask(InboxId inboxId, InboxTaskId taskId)
        {
            return GetInboxItem(inboxId, taskId).ThemeColor;
        }


        public bool InboxExist(Guid inboxId)
        {
            // Unlike FindInbox, this returns false instead of throwing when no inbox matches.
            return _session.Menus.AllInboxes.Any(i => i.Identifier.Equals(inboxId));
        }


        public bool IsWebClient()
        {
            // Both the Web and the WebPreview client types count as web clients.
            return _session.FlowSession.FlowClient.ClientContext.ClientType == SharedClientType.Web ||
                   _session.FlowSession.FlowClient.ClientContext.ClientType == SharedClientType.WebPreview;
        }


        public Task<Response> StartInboxItem(InboxId inboxId, InboxTaskId taskId)
        {
            return AsyncTask(async () =>
            {
                var inboxItem = GetInboxItem(inboxId, taskId);
                // The task is taken in the session before the session is saved, so the saved state
                // is written after the take completes.
                await inboxItem.Take(_session);

                await _sessionSaver.SaveRunTimeSessionAsync();
            });
        }


        public Task<Response> RestartWorkflow(Guid workflowId)
        {
            return AsyncTask(async () =>
            {
                // Starts a local job through StartLocalJob with no initial parameters, never
                // through StartOrResumeLocalJob.
                var job = await _session.StartLocalJob(workflowId);
                if (job.IsAtBOW)
                {
                    // bow marker not executed yet
                    await _sessionSaver.SaveRunTimeSessionAsync();
                }
            });
        }


        public Task<Response> StopWorkflow(Guid workflowId)
        {
            return AsyncTask(async () =>
            {
                // The locally started job is cleared first and the session is saved afterwards, so
                // the saved state reflects the cleared job.
                _session.ClearLocallyStartedJob(workflowId);
                await _sessionSaver.SaveRunTimeSessionAsync();
            });
        }


        public Task<Response> StopExecution(Guid executionId)
        {
            return AsyncTask(async () =>
            {
                // Cancels by execution id rather than by workflow id, then persists the session.
                _session.Jobs.Cancel(executionId);
                await _sessionSaver.SaveRunTimeSessionAsync();
            });
        }

        public Task UpdateDeviceToken()
        {
            // An already registered session gets a completed task, and the push token service is
            // not called.
            if (_session.IsRegisteredForPushNotifications)
            {
                return Task.CompletedTask;
            }
            return AsyncTask(() => _pushTokenService.TryUpdateDeviceToken());
        }


        public string ThemeColorHexCodeForBanner()
        {
            return _session.FlowSession.ActiveTheme.ColorHexCodeBanner;
        }


        public string ThemeColorHexCodeOfInbox(InboxId inboxId)
        {
            return GetInbox(inboxId).ThemeColor;
        }


        public string TitleOfInbox(InboxId inboxId)
        {
            return GetInbox(inboxId).Title;
        }
    }
}
