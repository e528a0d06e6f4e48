/*
 * Drives the home screen of a workflow client: it lists the workflows that can be started, the
 * executions in progress and a short history, and it turns user actions into calls on the flow
 * client service. Session and offline flag arrive through the navigation bundle, after which
 * executions are fetched first and workflows second. Every execution update, whether fetched or
 * pushed through the messenger, passes through UpdateExecutionInfo, which files it into Executions
 * or History. Changes to Executions are pushed into each workflow's own execution list. IsOffline
 * and the busy counter drive the commands' CanExecute state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Newtonsoft.Json;
using ElbeRix.Flow.Client.Core.Helpers;
using ElbeRix.Flow.Client.Core.Messages;
using ElbeRix.Flow.Client.Core.PresentationHints;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Client.Core.Services;
using Cirrious.CrossCore;
using ElbeRix.Common.Log;

using System.Net;
using ElbeRix.Common.DependencyInjection;

namespace ElbeRix.Flow.Client.Core.ViewModels
{
    public class HomeViewModel : MvxViewModel
    {
        /// <summary>
        /// Set only by InitFromBundle or ReloadFromBundle, so UserName, Environment and every
        /// service call below need one of them to have run first.
        /// </summary>
        private Session session;

        private readonly IMvxMessenger messenger;
        private readonly IFlowClientService flowClient;
        private readonly IErrorService errorService;
        private readonly IProgressService progressService;
        private readonly IDisposable executionInfoMessageSubscription;
        private readonly IClientIconService clientIconService;

        /// <summary>
        /// Each service is checked for null before any field is assigned, so a failing check leaves
        /// no half-built instance in use.
        /// </summary>
        public HomeViewModel(IMvxMessenger messenger, IErrorService errorService, IFlowClientService flowClient, IProgressService progressService, IClientIconService clientIconService)
        {
            if (messenger == null)
            {
                throw new ArgumentException("messenger");
            }

            if (errorService == null)
            {
                throw new ArgumentException("errorService");
            }

            if (progressService == null)
            {
                throw new ArgumentException("progressService");
            }

            if (flowClient == null)
            {
                throw new ArgumentException("flowClient");
            }

            if (clientIconService == null)
            {
                throw new ArgumentException("iconService");
            }

            this.messenger = messenger;
            this.flowClient = flowClient;
            this.errorService = errorService;
            this.progressService = progressService;
            this.clientIconService = clientIconService;

            // Attached to the collection created with the executions field, so any add, remove or
            // clear on it rebuilds every workflow's execution list and refreshes both bindings.
            Executions.CollectionChanged += (sender, args) =>
            {
                UpdateExecutionsInWorkflows();
                RaisePropertyChanged(() => Executions);
                RaisePropertyChanged(() => ExecutionsCount);
            };

            // Pushed execution updates go through the same UpdateExecutionInfo path as fetched
            // ones, on the UI thread. The returned task is not awaited, and the token is kept for
            // UnsubscribeMessages.
            executionInfoMessageSubscription = this.messenger.SubscribeOnMainThread<ExecutionInfoMessage>((msg) => { UpdateExecutionInfo(msg.ExecutionInfo); });
        }

        /// <summary>
        /// Must be called by the owner to stop receiving messages, since the subscription token is
        /// held for the lifetime of this view model.
        /// </summary>
        public void UnsubscribeMessages()
        {
            this.messenger.Unsubscribe<ExecutionInfoMessage>(executionInfoMessageSubscription as MvxSubscriptionToken);
        }

        public event EventHandler MenuChanged;

        private void OnMenuChanged()
        {

            // Copying the delegate to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            EventHandler handler = MenuChanged;

            if (handler != null)
            {
                handler(this, null);
            }
        }

        /// <summary>
        /// Groups workflows under one category. A group with a null or empty category is always
        /// shown.
        /// </summary>
        public class WorkflowInfoGroupViewModel : MvxNotifyPropertyChanged
        {
            public ObservableCollection<WorkflowInfoViewModel> Workflows { get; private set; }

            public string Category { get; private set; }

            public bool IsVisible
            {
                get
                {
                    // For example, category "Sales" with the flag true and no workflows is hidden.
                    // The same group with one workflow is shown. With no category it is shown even
                    // when empty.
                    return string.IsNullOrEmpty(Category) || (isVisible && Workflows.Count > 0);
                }
                set
                {
                    isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }

            private bool isVisible = true;

            public WorkflowInfoGroupViewModel(string category = null)
            {
                this.Category = category;

                this.Workflows = new ObservableCollection<WorkflowInfoViewModel>();
                // Count is part of the IsVisible result, so every add, remove or clear must
                // re-announce it.
                this.Workflows.CollectionChanged += (s, e) =>
                {
                    RaisePropertyChanged(() => IsVisible);
                };
            }
        }

        /// <summary>
        /// Works like the workflow group, keyed by Group, but nothing re-raises IsVisible when the
        /// Workflows collection changes after creation.
        /// </summary>
        public class ExecutionInfoGroupViewModel : MvxNotifyPropertyChanged
        {
            public ObservableCollection<ExecutionInfoViewModel> Workflows { get; set; }

            public string Group { get; set; }

            public bool IsVisible
            {
                get
                {
                    return string.IsNullOrEmpty(Group) || (isVisible && Workflows.Count > 0);
                }
                set
                {
                    isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }

            private bool isVisible = true;
        }

        private ObservableCollection<WorkflowInfoGroupViewModel> workflowGroups = new ObservableCollection<WorkflowInfoGroupViewModel>();

        public ObservableCollection<WorkflowInfoGroupViewModel> WorkflowGroups
        {
            get { return workflowGroups; }
            set
            {
                workflowGroups = value;
                RaisePropertyChanged(() => WorkflowGroups);
            }
        }

        private ObservableCollection<WorkflowInfoViewModel> workflows = new ObservableCollection<WorkflowInfoViewModel>();

        public ObservableCollection<WorkflowInfoViewModel> Workflows
        {
            get { return workflows; }
            set
            {
                workflows = value;
                RaisePropertyChanged(() => Workflows);
            }
        }

        private ObservableCollection<ExecutionInfoViewModel> executions = new ObservableCollection<ExecutionInfoViewModel>();

        public ObservableCollection<ExecutionInfoViewModel> Executions
        {
            get { return executions; }
            set
            {
                executions = value;
                RaisePropertyChanged(() => Executions);
            }
        }

        private ObservableCollection<ExecutionInfoGroupViewModel> historyGroups = new ObservableCollection<ExecutionInfoGroupViewModel>();

        public ObservableCollection<ExecutionInfoGroupViewModel> HistoryGroups
        {
            get { return historyGroups; }
            set
            {
                historyGroups = value;
                RaisePropertyChanged(() => HistoryGroups);
            }
        }

        private ObservableCollection<ExecutionInfoViewModel> history = new ObservableCollection<ExecutionInfoViewModel>();

        public ObservableCollection<ExecutionInfoViewModel> History
        {
            get { return history; }
            set
            {
                history = value;
                RaisePropertyChanged(() => History);
            }
        }

        public string UserName
        {
            get { return session.UserName; }
        }

        public string Environment
        {
            get { return session.Environment; }
        }

        private bool isOffline;
        /// <summary>
        /// Status, ToggleOfflineText and the commands' CanExecute all read this flag, so the setter
        /// notifies all of them whenever it is assigned.
        /// </summary>
        public bool IsOffline
        {
            get { return isOffline; }
            private set
            {
                isOffline = value;
                RaisePropertyChanged(() => IsOffline);
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => ToggleOfflineText);
                this.StartExecutionCommand.RaiseCanExecuteChanged();
				this.ContinueExecutionCommand.RaiseCanExecuteChanged();
                this.SynchronizeCommand.RaiseCanExecuteChanged();
                this.LogoutCommand.RaiseCanExecuteChanged();
            }
        }

        public string Status
        {
            get { return IsOffline ? "OFFLINE" : "ONLINE"; }
        }

        public int ExecutionsCount
        {
            // Computed on each read, which is why the Executions change handler raises it
            // alongside Executions.
            get { return Executions.Count(); }
        }

        private IMvxCommand removeExecutionCommand;

        public IMvxCommand RemoveExecutionCommand
        {
            get
            {
                // The server cancel is requested before the local removal. The removal then fires
                // CollectionChanged and updates the owning workflow's execution list.
                return removeExecutionCommand ?? (removeExecutionCommand = new MvxCommand<ExecutionInfoViewModel>((executionInfo) =>
                {
                    flowClient.Cancel(session, executionInfo.Guid);

                    Executions.Remove(executionInfo);
                }));
            }
        }

        private IMvxCommand deleteExecutionCommand;

        public IMvxCommand DeleteExecutionsCommand
        {
            get
            {
                // Same shape as RemoveExecutionCommand, but it asks the service to delete the
                // execution instead of cancelling it.
                return deleteExecutionCommand ?? (deleteExecutionCommand = new MvxCommand<ExecutionInfoViewModel>((executionInfo) =>
                {
                    flowClient.DeleteExecution(session, executionInfo.Guid);

                    Executions.Remove(executionInfo);
                }));
            }
        }

        private IMvxCommand removeAllExecutionsCommand;

        public IMvxCommand RemoveAllExecutionsCommand
        {
            get
            {
                return removeAllExecutionsCommand ?? (removeAllExecutionsCommand = new MvxCommand(async () =>
                {
                    // Nothing is deleted unless the user confirms with "Yes".
                    bool result = await Mvx.Resolve<IDialogService>().ShowDialog("Remove all?", "Do you really want to remove all executions in progress?", "Yes", "No");
                    if (result)
                    {
                        // Each execution is deleted on the server while the collection is
                        // unchanged. A single Clear afterwards produces one reset notification
                        // instead of one per item.
                        foreach (var executionInfo in Executions)
                        {
                            flowClient.DeleteExecution(session, executionInfo.Guid);
                        }

                        Executions.Clear();
                    }
                }));
            }
        }

        private IMvxCommand startExecutionCommand;

        public IMvxCommand StartExecutionCommand
        {
            get
            {
                // A null parameter counts as runnable. Otherwise the workflow must be allowed in
                // the current online or offline mode.
                return startExecutionCommand ?? (startExecutionCommand = new AsyncCommand<WorkflowInfoViewModel>(
                    async (workflowInfo) =>
                    {
                        await DoStartExecution(workflowInfo, false);
                    },
                    (workflowInfo) =>
                    {
                        return (workflowInfo != null) ? AllowFlowRun(workflowInfo.Model.SupportsOfflineMode) : true;
                    }
                ));
            }
        }

        private IMvxCommand startKioskExecutionCommand;

        public IMvxCommand StartKioskExecutionCommand
        {
            get
            {
                // Identical to StartExecutionCommand except that the execution view is opened in
                // kiosk mode.
                return startKioskExecutionCommand ?? (startKioskExecutionCommand = new AsyncCommand<WorkflowInfoViewModel>(
                    async (workflowInfo) =>
                    {
                        await DoStartExecution(workflowInfo, true);
                    },
                    (workflowInfo) =>
                    {
                        return (workflowInfo != null) ? AllowFlowRun(workflowInfo.Model.SupportsOfflineMode) : true;
                    }
                ));
            }
        }

        /// <summary>
        /// Starts an execution and navigates to ExecutionViewModel with the session and the new
        /// execution info passed as JSON strings.
        /// </summary>
        private async Task DoStartExecution(WorkflowInfoViewModel workflowInfo, bool kioskMode)
        {
            // A workflow with InstanceRule "Single" that already has an execution reopens the
            // first existing one instead of starting a second.
            if (workflowInfo.InstanceRule == "Single" && workflowInfo.ExecutionsCount > 0)
            {
                var first = workflowInfo.Executions.First();
                ContinueExecutionCommand.Execute(first);
                return;
            }

            if (this.session != null)
                NcResolver.ContextLogInfo.SessionId = session.Token;

            using (new MethodCallLog("HomeViewModel.StartExecutionCommand"))
            {
                // The start task begins here, and the progress service only waits on it. The
                // progress display uses a delay of 300 and the last flag set to true.
                Task<ExecutionInfo> executionInfoTask = flowClient.Start(session, workflowInfo.Model, new Dictionary<string, string>());

                var ex = await errorService.ReportOnError(this, () => progressService.WaitFor(executionInfoTask, "Starting Workflow...", 300, true));
                // A null result from ReportOnError means the wait finished without error, so
                // awaiting the same task again just yields its completed value.
                if (ex == null)
                {
                    var executionInfo = await executionInfoTask;
                    // TypeNameHandling.All writes .NET type names into the JSON, so derived types
                    // inside session and execution info can be rebuilt when read back with the
                    // same setting.
                    this.ShowViewModel<ExecutionViewModel>(new
                    {
                        session = JsonConvert.SerializeObject(this.session, new JsonSerializerSettings()
                        {
                            TypeNameHandling = TypeNameHandling.All // <!--- IMPORTANT
                        }),
                        executionInfo = JsonConvert.SerializeObject(executionInfo, new JsonSerializerSettings()
                        {
                            TypeNameHandling = TypeNameHandling.All // <!--- IMPORTANT
                        }),
                        isOffline = this.isOffline,
                        kioskMode = kioskMode
                    });
                }
            }
        }

        private IMvxCommand continueExecutionCommand;

        public IMvxCommand ContinueExecutionCommand
        {
            get
            {
                return continueExecutionCommand ?? (continueExecutionCommand = new MvxCommand<ExecutionInfoViewModel>((executionInfo) =>
                {
                    // Resumes an existing execution. Only the session carries type names here, and
                    // the execution model is serialized with default settings.
                    this.ShowViewModel<ExecutionViewModel>(new
                    {
                        session = JsonConvert.SerializeObject(this.session, new JsonSerializerSettings()
                        {
                            TypeNameHandling = TypeNameHandling.All // <!--- IMPORTANT
                        }),
                        executionInfo = JsonConvert.SerializeObject(executionInfo.Model),
                        isOffline = this.isOffline,
						kioskMode = false
                    });
                },
                (executionInfo) =>
                {
                    // Checks only whether the execution's model supports the current offline
                    // state. ItemSelectedCommand adds the status checks.
                    return AllowFlowRun(executionInfo.Model.SupportsOfflineMode);
                }));
            }
        }

        private IMvxCommand reloadWorkflowsCommand;

        public IMvxCommand ReloadWorkflowsCommand
        {
            get
            {
                // Executions are refreshed first, then workflows. Each step reports its own
                // errors, so a failure in one does not stop the other.
                return reloadWorkflowsCommand ?? (reloadWorkflowsCommand = new AsyncCommand(async () =>
                {
                    await WaitFor(async () =>
                    {
                        await errorService.ReportOnError(this, async () =>
                        {
                            // Returns as quickly as possible. Used to display notifcations across multiple connected devices
                            await this.UpdateExecutionInfos(await flowClient.GetExecutionsInfos(session));
                        });

                        await this.errorService.ReportOnError(this, () =>
                        {
                            return this.progressService.WaitFor(async () =>
                            {
                                // Offline it reads the workflow list already held by the client.
                                // Online it downloads a fresh list from the server.
                                await this.UpdateWorkflowInfos(this.IsOffline ? await this.flowClient.GetWorkflowInfos(this.session) : await this.flowClient.DownloadWorkflowInfos(this.session));
                            }, "Refreshing Workflows...");
                        });
                    });

                    // Fires after both refreshes, because SynchronizeCommand's state depends on
                    // the client's deferred tasks.
                    OnMenuChanged();
                    this.SynchronizeCommand.RaiseCanExecuteChanged();
                }, () =>
                {
                    return !IsBusy;
                }));
            }
        }

        private IMvxCommand logoutCommand;

        public IMvxCommand LogoutCommand
        {
            get
            {
                // The order matters: the server logout happens first, then the navigation history
                // is cleared so back cannot return here, then the entry screen is shown and this
                // view closes.
                return logoutCommand ?? (logoutCommand = new AsyncCommand(async () =>
                {
                    await this.flowClient.Logout(this.session.Token);
                    ChangePresentation(new ClearHistoryPresentationHint());
                    this.ShowViewModel<EnterViewModel>();
                    this.Close(this);
                },
                () =>
                {
                    return !this.isOffline; // Disable logout in offline mode
                }));
            }
        }

        private int isBusyCount;
        
        /// <summary>
        /// Every change re-raises IsBusy and the CanExecute state of each command whose condition
        /// reads IsBusy.
        /// </summary>
        private int IsBusyCount
        {
            get
            {
                return isBusyCount;
            }
            set
            {
                this.isBusyCount = value;
                this.RaisePropertyChanged(() => this.IsBusy);
                this.ReloadWorkflowsCommand.RaiseCanExecuteChanged();
                this.ToggleOfflineCommand.RaiseCanExecuteChanged();
                this.StartExecutionCommand.RaiseCanExecuteChanged();
                this.StartKioskExecutionCommand.RaiseCanExecuteChanged();
                this.ContinueExecutionCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsBusy
        {
            get { return false; }
        }

        private MvxCommand<object> itemSelectedCommand;

        public MvxCommand<object> ItemSelectedCommand
        {
            get
            {
                // Dispatches a tapped list item by its type. Workflows start a new execution and
                // executions are resumed.
                return itemSelectedCommand ?? (itemSelectedCommand = new MvxCommand<object>(
                    (obj) =>
                    {
                        if (obj is WorkflowInfoViewModel)
                        {
                            StartExecutionCommand.Execute((WorkflowInfoViewModel)obj);
                        }
                        else if (obj is ExecutionInfoViewModel)
                        {
                            ContinueExecutionCommand.Execute((ExecutionInfoViewModel)obj);
                        }
                    },
                    (obj) =>
                    {
                        if (obj is WorkflowInfoViewModel)
                        {
                            return StartExecutionCommand.CanExecute((WorkflowInfoViewModel)obj);
                        }
                        else if (obj is ExecutionInfoViewModel)
                        {
                            var executionInfo = (ExecutionInfoViewModel)obj;

                            // Blocks canceled executions whose tasks status is anything but None,
                            // and completed executions with no task status, before the usual
                            // offline check applies.
                            if (executionInfo.Status == ExecutionInfo.ExecutionStatus.Canceled && executionInfo.TasksStatus != ExecutionInfo.TaskStatus.None ||
                                executionInfo.Status == ExecutionInfo.ExecutionStatus.RanToCompletion && executionInfo.TasksStatus == ExecutionInfo.TaskStatus.None)
                            {
                                return false;
                            }

                            return ContinueExecutionCommand.CanExecute((ExecutionInfoViewModel)obj);
                        }
                        else
                        {
                            return false;
                        }
                    }));
            }
        }

        public int ClientIconSize { get; set; }

        private bool isOfflineMenuOpen = false;

        public bool IsOfflineMenuOpen
        {
            get { return isOfflineMenuOpen; }
            set
            {
                isOfflineMenuOpen = value;
                RaisePropertyChanged(() => IsOfflineMenuOpen);
            }
        }

        private IMvxCommand toggleOfflineCommand;

        public IMvxCommand ToggleOfflineCommand
        {
            get
            {
                // Switches between online and offline. Errors other than WebException go to
                // ReportOnError and leave IsOffline unchanged, because the flip comes later in the
                // sequence.
                return toggleOfflineCommand ?? (toggleOfflineCommand = new AsyncCommand(() => this.errorService.ReportOnError(this, () =>
                        this.WaitFor(async () =>
                        {
                            if (this.session != null)
                                NcResolver.ContextLogInfo.SessionId = this.session.Token;

                            using (new MethodCallLog("HomeViewModel.ToggleOfflineCommand"))
                            {
                                this.IsOfflineMenuOpen = false;

                                if (!this.IsOffline)
                                {
                                    // A WebException while downloading offline data is caught and
                                    // reported, and the switch to offline still goes ahead with
                                    // the data already stored.
                                    Exception error = null;
                                    try
                                    {
                                        await this.progressService.WaitFor(() => this.flowClient.GoOffline(this.session), "Downloading...", 300, false);
                                    }
                                    catch (WebException e)
                                    {
                                        error = e;
                                    }

                                    if (error != null)
                                    {
                                        await this.errorService.ReportError(this, null, "Could not update offline data. Offline mode will use previously available data.");
                                    }
                                }
                                else
                                {
                                    // After the upload, any deferred tasks still held by the
                                    // client are reported as failed offline transactions, and the
                                    // switch to online still completes.
                                    await this.progressService.WaitFor(() => this.flowClient.GoOnline(this.session), "Uploading...", 300, false);

                                    if (this.flowClient.HasDeferredTasks(this.session))
                                    {
                                        await this.errorService.ReportError(this, null, "There were errors in some of your offline transactions.");
                                    }
                                }

                                // Return as quickly as possible
                                await this.UpdateExecutionInfos(await this.flowClient.GetExecutionsInfos(this.session));

                                // Flipped only after the service calls succeed. The setter
                                // refreshes the command states before the loops below read them.
                                this.IsOffline = !this.IsOffline;

                                // IsEnabled is a plain stored value, not bound to CanExecute, so
                                // it has to be recomputed for the flat list, the grouped copies
                                // and the executions after the mode changes.
                                foreach (var workflow in this.Workflows)
                                {
                                    workflow.IsEnabled = this.StartExecutionCommand.CanExecute(workflow);
                                }

                                foreach (var workflow in this.WorkflowGroups.SelectMany((g) => g.Workflows))
                                {
                                    workflow.IsEnabled = this.StartExecutionCommand.CanExecute(workflow);
                                }

                                foreach (var execution in this.Executions)
                                {
                                    execution.IsEnabled = this.ContinueExecutionCommand.CanExecute(execution);
                                }

                                OnMenuChanged();
                            }
                        })
                    ),
                    () =>
                    {
                        return !IsBusy;
                    }
                ));
            }
        }

        public string ToggleOfflineText
        {
            get { return IsOffline ? "Go Online" : "Go Offline"; }
        }

        private IMvxCommand synchronizeCommand;

        public IMvxCommand SynchronizeCommand
        {
            get
            {
                // The upload reuses GoOnline. CanExecute allows it only while online with deferred
                // tasks pending, and ReloadWorkflowsCommand re-queries that state.
                return synchronizeCommand ?? (synchronizeCommand = new AsyncCommand(async () =>
                {
                    await this.errorService.ReportOnError(this, () => this.progressService.WaitFor(() => this.flowClient.GoOnline(this.session), "Uploading..."));
                    await this.UpdateExecutionInfos(await this.flowClient.GetExecutionsInfos(this.session));
                    OnMenuChanged();
                },
                () =>
                {
                    return !this.IsOffline && flowClient.HasDeferredTasks(this.session);
                }));
            }
        }

        /// <summary>
        /// Public entry point for a fetch-and-merge of execution infos, with errors passed to the
        /// error service instead of thrown.
        /// </summary>
        public async Task RefreshExecutionInfos()
        {
            await this.errorService.ReportOnError(this, async () =>
            {
                // Returns as quickly as possible. Used to display notifcations across multiple connected devices
                await this.UpdateExecutionInfos(await this.flowClient.GetExecutionsInfos(this.session));
            });
        }

        /// <summary>
        /// The "isOffline" key is optional here and defaults to false when absent. Execution infos
        /// are loaded before workflows, so each workflow view model is built with its matching
        /// executions.
        /// </summary>
        protected override async void InitFromBundle(IMvxBundle parameters)
        {
            await WaitFor(async () =>
            {
                this.session = JsonConvert.DeserializeObject<Session>(parameters.Data["session"],
                    new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All });
                this.IsOffline = parameters.Data.ContainsKey("isOffline") && bool.Parse(parameters.Data["isOffline"]);

                await RefreshExecutionInfos();

                await this.errorService.ReportOnError(this, () => this.progressService.WaitFor(async () =>
                {
                    await this.UpdateWorkflowInfos(this.IsOffline ? await this.flowClient.GetWorkflowInfos(this.session) : await this.flowClient.DownloadWorkflowInfos(this.session));
                }, "Downloading Workflows..."));

                OnMenuChanged();
            });
        }

        protected override async void ReloadFromBundle(IMvxBundle state)
        {
            await WaitFor(async () =>
            {
                // Like InitFromBundle, this reads the session with the TypeNameHandling that
                // SaveStateToBundle uses when writing it.
                this.session = JsonConvert.DeserializeObject<Session>(state.Data["session"],
                    new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All });
                // Unlike InitFromBundle, this requires the key. It is always written by
                // SaveStateToBundle.
                this.IsOffline = bool.Parse(state.Data["isOffline"]);

                await RefreshExecutionInfos();

                // Get workflows
                await this.errorService.ReportOnError(this, async () => await this.UpdateWorkflowInfos(await this.flowClient.GetWorkflowInfos(this.session)));
            });
        }

        /// <summary>
        /// Writes exactly the two keys that ReloadFromBundle reads, with the session in the same
        /// type-named JSON form.
        /// </summary>
        protected override async void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Data["session"] = JsonConvert.SerializeObject(this.session, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.All // <!--- IMPORTANT
            });
            bundle.Data["isOffline"] = this.IsOffline.ToString();
        }

        /// <summary>
        /// Returns the text after the last backslash, for example "Sales\Orders\Approve" gives
        /// "Approve". A path with no backslash is returned whole.
        /// </summary>
        private string GetWorkflowPathFileName(string path)
        {
            if (!path.Contains('\\')) return path;

            int ind = path.LastIndexOf('\\');
            return path.Substring(ind + 1);
        }

        /// <summary>
        /// Rebuilds each workflow's execution list by matching each execution's WorkflowGuid string
        /// against the workflow Guid's ToString, in both the grouped and the flat lists.
        /// </summary>
        public void UpdateExecutionsInWorkflows()
        {
            foreach (var groups in WorkflowGroups)
            {
                foreach (var workflow in groups.Workflows)
                {
                    workflow.Executions = new ObservableCollection<ExecutionInfoViewModel>(executions.Where((e) => e.Model.WorkflowGuid == workflow.Model.Guid.ToString()));
                }
            }

            // Ungrouped workflows
            foreach (var workflow in Workflows)
            {
                workflow.Executions = new ObservableCollection<ExecutionInfoViewModel>(executions.Where((e) => e.Model.WorkflowGuid == workflow.Model.Guid.ToString()));
            }
        }

        /// <summary>
        /// Replaces the workflow lists entirely. Each workflow gets one view model in the flat list
        /// and a separate one in its category group, and both are sorted by the file-name part of
        /// the path.
        /// </summary>
        private async Task UpdateWorkflowInfos(IEnumerable<WorkflowInfo> newWorkflows)
        {
            this.Workflows.Clear();

            foreach (var workflowGroup in this.WorkflowGroups)
            {
                workflowGroup.Workflows.Clear();
            }

            this.WorkflowGroups.Clear();

            // Remove workflows that require start parameters
            newWorkflows = newWorkflows.Where((x) => (x.StartParameters == null || !x.StartParameters.Any()));

            // Add ungrouped workflows
            foreach (var workflowInfo in newWorkflows.OrderBy((w) => GetWorkflowPathFileName(w.Path)))
            {
                var workflow = new WorkflowInfoViewModel(workflowInfo, clientIconService, ClientIconSize, this.Executions.Where((e) => e.Model.WorkflowGuid == workflowInfo.Guid.ToString()));
                workflow.IsEnabled = this.StartExecutionCommand.CanExecute(workflow);

                this.Workflows.Add(workflow);
            }

            IEnumerable<string> collapsedCategories = await this.flowClient.GetCollapsedCategories();

            // Groups are ordered by category key. WorkflowGroups was cleared above, so each
            // category gets a fresh group.
            foreach (var workflowGroup in newWorkflows.GroupBy((x) => x.Category).OrderBy((x) => x.Key))
            {
                var group = this.WorkflowGroups.FirstOrDefault((x) => x.Category == workflowGroup.Key);
                if (group == null)
                {
                    group = new WorkflowInfoGroupViewModel(workflowGroup.Key);
                    // Set before the handler below is attached, so restoring the saved collapsed
                    // state does not save it back.
                    group.IsVisible = !collapsedCategories.Contains(workflowGroup.Key);

                    // Each workflow added to this group raises IsVisible, so the handler also
                    // saves during the rebuild once the group holds at least one workflow.
                    group.PropertyChanged += (s, e) =>
                    {
                        // Any property change on a non-empty group saves the full set of collapsed
                        // categories again.
                        if (group.Workflows.Count == 0) return;
                        this.flowClient.SetCollapsedCategories(this.WorkflowGroups.Where((x) => !x.IsVisible).Select((x) => x.Category).ToList());
                    };

                    this.WorkflowGroups.Add(group);
                }

                foreach (var workflowInfo in workflowGroup.OrderBy((w) => GetWorkflowPathFileName(w.Path)))
                {
                    var workflow = new WorkflowInfoViewModel(workflowInfo, clientIconService, ClientIconSize, this.Executions.Where((e) => e.Model.WorkflowGuid == workflowInfo.Guid.ToString()));
                    workflow.IsEnabled = this.StartExecutionCommand.CanExecute(workflow);

                    group.Workflows.Add(workflow);
                }
            }

            // Request icons for all workflows
            await clientIconService.LoadIconsAsync(this.Workflows, flowClient, ClientIconSize);
        }

        /// <summary>
        /// Merges each info in turn, then rebuilds the history groups once at the end instead of
        /// once per info.
        /// </summary>
        private async Task UpdateExecutionInfos(IEnumerable<ExecutionInfo> infos)
        {
            foreach (ExecutionInfo info in infos)
            {
                await this.UpdateExecutionInfo(info);
            }

            UpdateHistoryGroups();
        }

        private void UpdateHistoryGroups()
        {
            // Clears the old collection before replacing it, so views still bound to the old
            // instance are emptied too.
            this.HistoryGroups.Clear();

            // GroupBy keeps the order in which each key first appears, so sorting newest-first
            // gives the day groups newest-first, each with its entries newest-first.
            this.HistoryGroups = new ObservableCollection<ExecutionInfoGroupViewModel>(
                this.History
                    .OrderByDescending((x) => x.LastAccessed)
                    .GroupBy((x) => x.LastAccessed.ToHumanRelativeDayString())
                    .Select((y) => new ExecutionInfoGroupViewModel()
                {
                    Group = y.Key,
                    Workflows = new ObservableCollection<ExecutionInfoViewModel>(y)
                }));
        }

        /// <summary>
        /// Files one execution into at most one list. The Executions and History lists are kept
        /// disjoint, and an info that fits neither list is dropped from both.
        /// </summary>
        private async Task UpdateExecutionInfo(ExecutionInfo executionInfo)
        {
            // An empty Guid could not be matched against existing entries, so it is rejected.
            if (executionInfo.Guid == default(Guid))
            {
                throw new ArgumentException("executionInfo");
            }

            bool isHistorical = IsHistorical(executionInfo);
            bool isInProgress = IsInProgress(executionInfo);

            // Remove executions
            if (!isInProgress)
            {
                // Remove on null returns false, so an info that was never listed is a harmless
                // no-op here.
                this.Executions.Remove(this.Executions.FirstOrDefault((x) => x.Guid == executionInfo.Guid));
            }

            if (!isHistorical)
            {
                this.History.Remove(this.History.FirstOrDefault((x) => x.Guid == executionInfo.Guid));
            }

            // The checks are exclusive: historical requires task status None with a canceled or
            // completed status, and in progress with task status None requires a running or
            // created status.
            ObservableCollection<ExecutionInfoViewModel> executions = isHistorical ? this.History : (isInProgress ? this.Executions : null);
            if (executions != null)
            {
                ExecutionInfoViewModel executionInfoViewModel = executions.FirstOrDefault((x) => x.Guid == executionInfo.Guid);

                if (executionInfoViewModel != null)
                {
                    executionInfoViewModel.Model = executionInfo;
                }
                else
                {
                    ExecutionInfoViewModel info = new ExecutionInfoViewModel(executionInfo, clientIconService, ClientIconSize);
                    // New entries go to the front, so in History the last item is the oldest
                    // inserted.
                    executions.Insert(0, info);
                }
            }

            // Constraint remote history items
            try
            {
                // Keeps at most 8 history items. With 10 items, the two last ones are removed on
                // the server and then locally. Any exception ends the loop without being passed
                // on.
                while (this.History.Count() > 8)
                {
                    await flowClient.RemoveExecution(this.session, this.History.Last().Guid, true);
                    this.History.Remove(this.History.Last());
                }
            }
            catch (Exception) { }

            // Re-evaluated on every update because an execution's model, and so its offline
            // support, may have changed.
            foreach (var execution in Executions)
            {
                execution.IsEnabled = this.ContinueExecutionCommand.CanExecute(execution);
            }
        }

        /// <summary>
        /// In progress means running or created, or having deferred or faulted tasks whatever the
        /// execution status.
        /// </summary>
        public static bool IsInProgress(ExecutionInfo executionInfo)
        {
            return
                executionInfo.Status == ExecutionInfo.ExecutionStatus.Running ||
                executionInfo.TasksStatus == ExecutionInfo.TaskStatus.Deffered ||
                executionInfo.TasksStatus == ExecutionInfo.TaskStatus.Faulted ||
                executionInfo.Status == ExecutionInfo.ExecutionStatus.Created;
        }

        /// <summary>
        /// Historical means finished, either completed or canceled, with no task status left.
        /// </summary>
        public static bool IsHistorical(ExecutionInfo executionInfo)
        {
            return
                (executionInfo.Status == ExecutionInfo.ExecutionStatus.RanToCompletion && executionInfo.TasksStatus == ExecutionInfo.TaskStatus.None) ||
                (executionInfo.Status == ExecutionInfo.ExecutionStatus.Canceled && executionInfo.TasksStatus == ExecutionInfo.TaskStatus.None);
        }

        /// <summary>
        /// Offline, only items whose model supports offline mode may run. Online, everything may
        /// run.
        /// </summary>
        private bool AllowFlowRun(bool supportsOfflineMode)
        {
            return !IsBusy && (!IsOffline || supportsOfflineMode);
        }

        /// <summary>
        /// Runs the work and marks the view busy only if it takes longer than 200 ms. For example,
        /// work lasting 1 s raises the count at 200 ms and lowers it at 1 s, while work lasting 50
        /// ms never changes it.
        /// </summary>
        private async Task WaitFor(Func<Task> func)
        {
            Task task = func();
            if (await Task.WhenAny(task, Task.Delay(200)) == task)
            {
                await task;
                return;
            }

            // A counter rather than a flag, so overlapping waits each add one and the view stays
            // busy until the last finishes.
            IsBusyCount += 1;

            try
            {
                await task;
            }
            finally
            {
                // Decremented in finally so a failing task still releases its busy mark.
                IsBusyCount -= 1;
            }
        }
    }
}
