/*
 * Runs one workflow execution on screen. It restores the session and execution info from the
 * navigation bundle and asks the flow client to replay, move forward, move back, save or cancel.
 * It then handles listener callbacks that add, complete, fail, rename and remove step view models.
 * Steps holds every step, and its change handler copies user steps and machine steps that have a
 * client message into VisibleSteps. After Start, MoveNext and MoveToPrevious, the last entry of
 * Steps is chosen again as CurrentUserStep, and that step's controls are wired to advance
 * MoveNext. InitFromBundle or ReloadFromBundle must run before anything else, since every call
 * reads session and executionInfo; once isClosed is set, listener callbacks return early apart
 * from settling busy tasks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Cirrious.CrossCore.Converters;
using ElbeRix.Flow.Common.Exceptions;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Common;
using ElbeRix.Common.DependencyInjection;
using ElbeRix.Common.Log;
using ElbeRix.Connector.Data;
using ElbeRix.Connector;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Core.Helpers;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Common.Step;
using Newtonsoft.Json;
using ElbeRix.Workflow;

namespace ElbeRix.Flow.Client.Core.ViewModels
{
    public class ExecutionViewModel : MvxViewModel, IWorkflowExecutionListener
    {
        public bool KioskMode { get; set; } 
        /// <summary>
        /// True only when the user's custom properties contain the key, that property's type is
        /// String, and its string value is exactly "true" (case-sensitive); checking the type
        /// before the cast keeps a non-string property from causing an invalid cast.
        /// </summary>
        public bool IsLineaScannerEnabled
        {
            get
            {
                return this.session.UserCustomProperties.ContainsKey(LINEA_ENABLED_KEY) &&
                    this.session.UserCustomProperties[LINEA_ENABLED_KEY].Type == CustomProperty.CustomPropertyType.String &&
                    ((CustomProperty.StringValue) this.session.UserCustomProperties[LINEA_ENABLED_KEY].Value).Value == "true";
            }
        }

        /// <summary>
        /// WillAddStep is raised at the start of MoveNext, before control values are read;
        /// DidAddStep is raised by OnPushed after the new steps are in Steps and their busy tasks
        /// are registered.
        /// </summary>
        public event EventHandler<EventArgs> WillAddStep;
        public event EventHandler<AddStepEventArgs> DidAddStep;

        /// <summary>
        /// Key looked up in the session's UserCustomProperties by IsLineaScannerEnabled.
        /// </summary>
        private readonly string LINEA_ENABLED_KEY = "LineaScanningEnabled";

        #region Execution info/Flow client

        private readonly IErrorService errorService;
        private readonly IProgressService progressService;
        private readonly IFlowClientService flowClient;
        private readonly ISQLiteConnectionFactory connectionFactory;
        /// <summary>
        /// session and executionInfo are null until InitFromBundle or ReloadFromBundle runs;
        /// Restart also replaces executionInfo with the newly started execution.
        /// </summary>
        private Session session;
        /// <summary>
        /// Chooses between the offline and the online task scheduler in CreateTaskScheduler.
        /// </summary>
        private bool isOffline;
        private ExecutionInfo executionInfo;
        /// <summary>
        /// Volatile so that a true value set by BackCommand or CancelCommand is seen by listener
        /// callbacks on any thread; once true, OnPushed, OnPopped, OnDisplayName and the property
        /// handlers do nothing.
        /// </summary>
        private volatile bool isClosed;

        public ExecutionViewModel(IErrorService errorService, IFlowClientService flowClient,
            IProgressService progressService, ISQLiteConnectionFactory connectionFactory)
        {
            if (errorService == null)
            {
                throw new ArgumentNullException("errorService");
            }
            if (progressService == null)
            {
                throw new ArgumentNullException("progressService");
            }
            if (flowClient == null)
            {
                throw new ArgumentNullException("flowClient");
            }
            
            this.errorService = errorService;
            this.progressService = progressService;
            this.flowClient = flowClient;
            this.connectionFactory = connectionFactory;

            // Every change to Steps re-evaluates the three navigation commands, because their
            // CanExecute predicates scan Steps or depend on the current step.
            this.Steps.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs args) =>
            {
                MoveToPreviousCommand.RaiseCanExecuteChanged();
                MoveOneStepBackCommand.RaiseCanExecuteChanged();
                MoveNextCommand.RaiseCanExecuteChanged();


                if (args.NewItems != null)
                {
                    // Each added step is subscribed so that IsComplete and IsReversible changes
                    // refresh the commands. Only user steps and machine steps with a non-empty
                    // ClientMessage go into VisibleSteps; a machine step with an empty message
                    // stays in Steps but is never shown.
                    foreach (WithCommand<StepViewModelBase> step in args.NewItems.Cast<WithCommand<StepViewModelBase>>())
                    {
                        step.Item.PropertyChanged += this.StepOnPropertyChanged;

                        if (step.Item is UserStepViewModel ||
                            (step.Item is MachineStepViewModel && !string.IsNullOrEmpty((step.Item as MachineStepViewModel).ClientMessage)))
                        {
                            this.VisibleSteps.Add(step);
                        }
                    }
                }

                if (args.OldItems != null)
                {
                    // Removal uses the same filter as addition, so the handler is detached and the
                    // visible entry taken out for the same steps that were added.
                    foreach (WithCommand<StepViewModelBase> step in args.OldItems.Cast<WithCommand<StepViewModelBase>>())
                    {
                        step.Item.PropertyChanged -= this.StepOnPropertyChanged;
                        if (step.Item is UserStepViewModel ||
                            (step.Item is MachineStepViewModel && !string.IsNullOrEmpty((step.Item as MachineStepViewModel).ClientMessage)))
                        {
                            this.VisibleSteps.Remove(step);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Reads four required keys; a missing key throws, and bool.Parse throws on anything other
        /// than True or False (any case). The session uses TypeNameHandling.Auto, matching
        /// SaveStateToBundle, so polymorphic members round-trip. Unlike ReloadFromBundle, a fresh
        /// init also empties the trinket cache.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            this.session = JsonConvert.DeserializeObject<Session>(parameters.Data["session"], new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto});
            this.isOffline = bool.Parse(parameters.Data["isOffline"]);
            this.KioskMode = bool.Parse(parameters.Data["kioskMode"]);
            this.executionInfo = JsonConvert.DeserializeObject<ExecutionInfo>(parameters.Data["executionInfo"]);

            this.trinketCache.Clear();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            this.session = JsonConvert.DeserializeObject<Session>(state.Data["session"], new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto});
            this.isOffline = bool.Parse(state.Data["isOffline"]);
            this.KioskMode = bool.Parse(state.Data["kioskMode"]);
            this.executionInfo = JsonConvert.DeserializeObject<ExecutionInfo>(state.Data["executionInfo"]);
        }

        /// <summary>
        /// Writes the same four keys that the two load methods read; bool.ToString yields True or
        /// False, which bool.Parse accepts on reload.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            bundle.Data["session"] = JsonConvert.SerializeObject(this.session, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
            bundle.Data["executionInfo"] = JsonConvert.SerializeObject(this.executionInfo);
            bundle.Data["isOffline"] = this.isOffline.ToString();
            bundle.Data["kioskMode"] = this.KioskMode.ToString(); 
        }

        /// <summary>
        /// async void, so no caller can await it; Restart calls it and returns while the replay is
        /// still running. The replay runs inside ReportOnError, and its returned exception is not
        /// checked, so the current step is chosen even after a failed replay.
        /// </summary>
        public override async void Start()
        {
            using (new MethodCallLog("ExecutionViewModel.Start"))
            {
                await ErrorServiceEx.ReportOnError(this.errorService, this,
                    () => this.WaitFor(async () => await this.flowClient.Replay(this.session, this, this.CreateTaskScheduler(), this.executionInfo.Guid),
                        "Starting Workflow..."), null, null);

                // The last entry of Steps becomes current only if it is a user step; when Steps is
                // empty or ends with a machine step, the cast gives null and no step is current.
                UserStepViewModel userStep = this.Steps
                    .Select(x => x.Item)
                    .LastOrDefault() as UserStepViewModel;

                if (userStep != null)
                {
                    // Each control's SayHello is awaited in order before the step is made current.
                    foreach (ControlViewModelBase controlViewModelBase in userStep.Controls)
                    {
                        await controlViewModelBase.SayHello();
                    }
                }

                this.CurrentUserStep = userStep;

                if (this.CurrentUserStep != null)
                {
                    // The step takes the execution's IsEnabled, so a finished or canceled
                    // execution shows its last step read-only. The commands are re-evaluated
                    // because their predicates read CurrentUserStep. SelectFirstControl gets null
                    // because no control triggered this move.
                    this.CurrentUserStep.IsEnabled = this.IsEnabled;
                    this.MoveToPreviousCommand.RaiseCanExecuteChanged();
                    this.MoveOneStepBackCommand.RaiseCanExecuteChanged();
                    this.MoveNextCommand.RaiseCanExecuteChanged();

                    this.CurrentUserStep.SelectFirstControl(null);
                }
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Starts true, so MoveNext cannot execute until the first WaitFor in Start clears it in
        /// its finally block.
        /// </summary>
        private bool isBusy = true;

        /// <summary>
        /// False only when the execution is Canceled or RanToCompletion and TasksStatus is None.
        /// For example, RanToCompletion with any other TasksStatus stays enabled, as does any other
        /// status.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (this.executionInfo.Status == ExecutionInfo.ExecutionStatus.Canceled &&
                    this.executionInfo.TasksStatus == ExecutionInfo.TaskStatus.None)
                {
                    return false;
                }

                if (this.executionInfo.Status == ExecutionInfo.ExecutionStatus.RanToCompletion &&
                    this.executionInfo.TasksStatus == ExecutionInfo.TaskStatus.None)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The setter refreshes only MoveNextCommand, since that is the only command whose
        /// CanExecute reads IsBusy.
        /// </summary>
        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
                this.MoveNextCommand.RaiseCanExecuteChanged();
            }
        }

        #region Steps

        private readonly ObservableCollection<WithCommand<StepViewModelBase>> visibleSteps = new ObservableCollection<WithCommand<StepViewModelBase>>();

        public ObservableCollection<WithCommand<StepViewModelBase>> VisibleSteps
        {
            get { return this.visibleSteps; }
        }

        public bool IsLastUserStep
        {
            get { return this.CurrentUserStep != null && this.CurrentUserStep.IsLastUserStep; }
        }

        /// <summary>
        /// True when exactly one user step exists in Steps, whatever the number of machine steps:
        /// [machine, user] gives true, [user, machine, user] gives false.
        /// </summary>
        public bool IsFirstUserStep
        {
            get { 
                int count = this.Steps.Count(s => s.Item is UserStepViewModel);
                return this.CurrentUserStep != null && count == 1;
            }
        }

        #endregion

        #region Info/fields binding

        private string workflowTag;

        /// <summary>
        /// The getter turns null into an empty string. The setter also raises CurrentStepText,
        /// because that value is derived from the tag.
        /// </summary>
        public string WorkflowTag
        {
            get { return this.workflowTag ?? ""; }
            set
            {
                this.workflowTag = value;
                RaisePropertyChanged(() => WorkflowTag);
                RaisePropertyChanged(() => this.CurrentStepText);
            }
        }

        /// <summary>
        /// Falls back to the execution's WorkflowDescription while no tag has been set, or when the
        /// tag is empty.
        /// </summary>
        public string CurrentStepText
        {
            get
            {
                if(string.IsNullOrEmpty(this.WorkflowTag)) {
                    return this.executionInfo.WorkflowDescription;
                }
                return this.WorkflowTag;
            }
        }

        public string WorkflowName
        {
            get { return this.executionInfo.WorkflowName; }
        }

        public string BackgroundColor
        {
            get { return this.executionInfo.BackgroundColor; }
        }

        #endregion

        #region Commands

        private IMvxCommand backCommand;
        /// <summary>
        /// Backing collection for Steps; Restart clears it in place through this field.
        /// </summary>
        private ResettableCollection<WithCommand<StepViewModelBase>> steps = new ResettableCollection<WithCommand<StepViewModelBase>>();

        public IMvxCommand BackCommand
        {
            get
            {
                // Saves the current control values before disposing the controls, so the values
                // are read while the controls are still alive. The execution is not canceled.
                // isClosed is set before Close so that any later listener callbacks are ignored.
                return this.backCommand ?? (this.backCommand = new AsyncCommand(async () =>
                {
                    await this.flowClient.SaveCurrentStepState(
                            this.session,
                            this.CreateTaskScheduler(),
                            this.executionInfo.Guid,
                            this.CurrentUserStepControlValues);

                    if (this.CurrentUserStep != null)
                    {
                        foreach (ControlViewModelBase viewModel in this.CurrentUserStep.Controls)
                        {
                            viewModel.Dispose();
                        }
                    }

                    this.isClosed = true;
                    Close(this);
                }));
            }
        }

        /// <summary>
        /// Builds a new scheduler on every call. The online scheduler gets SupportsOfflineMode and
        /// is wrapped with trinketCache, so cached values are shared across calls made by this view
        /// model; the offline scheduler gets no cache.
        /// </summary>
        private IWorkflowTaskScheduler CreateTaskScheduler()
        {
            if (this.isOffline)
            {
                return this.flowClient.CreateOfflineTaskScheduler(this.session);
            }
            else
            {
                return this.flowClient.CreateOnlineTaskScheduler(this.session, this.executionInfo.SupportsOfflineMode)
                    .WithCache(this.trinketCache);
            }
        }

        #region MoveNext

        private IMvxCommand moveNextCommand;

        public IMvxCommand MoveNextCommand
        {
            get
            {
                // Each run first sets the context log's session id to the session token. The
                // command can execute only when the execution is enabled, nothing is busy, a
                // current step exists and is complete, and no step in Steps is Faulted. For
                // example, one faulted machine step anywhere in Steps blocks moving forward until
                // it is removed.
                return this.moveNextCommand ?? (this.moveNextCommand = new AsyncCommand<ControlViewModelBase>(async (invokeControl) =>
                {
                    //setup context logger to use the correct session Id
                    if (this.session != null)
                    {
                        IContextLogInfo logContext = NcResolver.ContextLogInfo;
                        logContext.SessionId = this.session.Token;
                    }

                    await this.MoveNext(invokeControl);
                },
                (invokeControl) => this.IsEnabled && !this.IsBusy && this.CurrentUserStep != null &&
                    this.CurrentUserStep.IsComplete &&
                    this.Steps.All(x => x.Item.Status != StepStatus.Faulted)));
            }
        }

        /// <summary>
        /// Maps control output keys to values, skipping empty keys and null values. ToDictionary
        /// throws ArgumentException if two controls share a key. With no current step the result is
        /// an empty dictionary.
        /// </summary>
        private Dictionary<string, Trinket> CurrentUserStepControlValues
        {
            get
            {
                if (this.CurrentUserStep == null)
                {
                    return new Dictionary<string, Trinket>();
                }

                return this.CurrentUserStep.Controls
                    .Select(c => c.Output)
                    .Where(x => !string.IsNullOrEmpty(x.Key))
                    .Where(x => x.Value != null)
                    .ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Adds up the elapsed milliseconds of every MoveNext call, including the waits; it is
        /// written only in MoveNext.
        /// </summary>
        private long totalMfMs;

        private async Task MoveNext(ControlViewModelBase invokeControl)
        { 
            Stopwatch sw = new Stopwatch();
            sw.Start();

            using (new MethodCallLog("ExecutionViewModel.MoveNext"))
            {
                Monads.Do(this.WillAddStep, x => x(this, new EventArgs()));

                // Values are captured before the step is disabled, and the step is disabled so it
                // can't be edited while the flow client works.
                Dictionary<string, Trinket> values = this.CurrentUserStepControlValues;

                if (this.CurrentUserStep != null)
                {
                    this.CurrentUserStep.IsEnabled = false;
                    this.MoveToPreviousCommand.RaiseCanExecuteChanged();
                    this.MoveOneStepBackCommand.RaiseCanExecuteChanged();
                    this.MoveNextCommand.RaiseCanExecuteChanged();
                }

                // The task is started here, before WaitFor, so WaitFor receives a task that is
                // already running rather than starting a new one.
                var moveNextTask = this.flowClient.MoveNext(this.session, this, this.CreateTaskScheduler(), this.executionInfo.Guid, values);
                
                Exception exception = await ErrorServiceEx.ReportOnError(this.errorService, this,
                    () => this.WaitFor(() => moveNextTask, "Executing..."), null, null);

                // The current step is chosen again even when the move failed, so the step that was
                // disabled above is re-enabled or replaced; SayHello runs only after a successful
                // move.
                this.CurrentUserStep = this.Steps
                    .Select(x => x.Item)
                    .LastOrDefault() as UserStepViewModel;

                if (this.CurrentUserStep != null)
                {        
                    this.CurrentUserStep.IsEnabled = this.IsEnabled;
                    this.MoveToPreviousCommand.RaiseCanExecuteChanged();
                    this.MoveOneStepBackCommand.RaiseCanExecuteChanged();
                    this.MoveNextCommand.RaiseCanExecuteChanged();

                    this.CurrentUserStep.SelectFirstControl(invokeControl);

                    if (exception == null)
                    {
                        foreach (ControlViewModelBase controlViewModelBase in this.CurrentUserStep.Controls)
                        {
                            await controlViewModelBase.SayHello();
                        }
                    }
                }

                //are we done? 
                if (exception == null)
                {
                    // The task has already finished inside WaitFor, so this await only reads its
                    // result. A result of 0, or no user step at the end of Steps, is treated as
                    // the end of the workflow; for example, a result of 0 ends it even while a
                    // user step is shown.
                    int rv = await moveNextTask;
                    if (rv == 0 || this.CurrentUserStep == null)
                    {
                        // The local execution is removed only when no deferred tasks remain for
                        // it.
                        bool hasDeferredTasks = await this.flowClient.HasDeferredTasksAsync(session, executionInfo.Guid);

                        if (!hasDeferredTasks)
                        {
                            await this.flowClient.RemoveExecution(this.session, this.executionInfo.Guid, false);
                        }

                        // Kiosk mode or an AutoLoop workflow starts a fresh execution instead of
                        // closing the view.
                        if (this.KioskMode || executionInfo.AutoLoop)
                        {
                            await this.Restart();
                        }
                        else
                        {
                            this.Close(this);
                        }
                    }
                }
            }

            sw.Stop();
            this.totalMfMs += sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Starts a new execution of the same workflow with no parameters and clears both step
        /// collections. It replaces executionInfo before calling Start, so the replay uses the new
        /// Guid. Start is not awaited.
        /// </summary>
        private async Task Restart()
        {
            ExecutionInfo newInfo = await this.flowClient.Start(session,  this.executionInfo.WorkflowInfo, new Dictionary<string, string>());
            this.steps.Clear();
            this.VisibleSteps.Clear();

            this.executionInfo = newInfo;

            this.Start();
        }

        #endregion

        #region Move to prev step

        private IMvxCommand moveToPreviousCommand;
        private IMvxCommand moveOneStepBackCommand;
        private IMvxCommand cancelCommand;

        public IMvxCommand MoveToPreviousCommand
        {
            get
            {
                // Each run first sets the context log's session id to the session token.
                return this.moveToPreviousCommand ?? (this.moveToPreviousCommand = new AsyncCommand<StepViewModelBase>(async (viewModel) =>
                {
                    //setup context logger to use the correct session Id
                    if (this.session != null)
                    {
                        IContextLogInfo logContext = NcResolver.ContextLogInfo;
                        logContext.SessionId = this.session.Token;
                    }

                    using (new MethodCallLog("ExecutionViewModel.MoveToPreviousCommand"))
                    {
                        await this.MoveToPrevious(viewModel);

                    }
                },
                (viewModel) =>
                {
                    // Walks Steps from newest to oldest; the target is reachable only if every
                    // step after it is reversible. With [A, B, C] where B is not reversible,
                    // target A fails at B and target C succeeds at once. The target's own
                    // reversibility is never checked, because the match is tested first.
                    if (!this.IsEnabled || this.CurrentUserStep == null || !this.CurrentUserStep.IsEnabled)
                    {
                        return false;
                    }

                    foreach (WithCommand<StepViewModelBase> step in this.Steps.Reverse())
                    {
                        if (step.Item == viewModel)
                        {
                            return true;
                        }
                        else if (!step.Item.IsReversible)
                        {
                            return false;
                        }
                    }
            
                    return false;
                }));
            }
        }

        public IMvxCommand MoveOneStepBackCommand
        {
            get
            {
                // The target is the newest user step once the last entry of Steps is skipped,
                // whatever that entry's type: [U1, M, U2] gives U1 and [U1, U2, M] gives U2.
                // Execute uses First, which throws when no such step exists, so it relies on
                // CanExecute having returned false.
                return this.moveOneStepBackCommand ??
                       (this.moveOneStepBackCommand = new AsyncCommand(async () =>
                       {
                           //setup context logger to use the correct session Id
                           if (this.session != null) {
                               IContextLogInfo logContext = NcResolver.ContextLogInfo;
                               logContext.SessionId = this.session.Token;
                           }

                           using (new MethodCallLog("ExecutionViewModel.MoveOneStepBackCommand")) {

                               await
                                   this.MoveToPrevious(
                                       this.Steps.Reverse().Skip(1).First(s => s.Item is UserStepViewModel).Item);
                           }
                       },
                           () =>
                           {
                               if (!this.IsEnabled || this.CurrentUserStep == null || !this.CurrentUserStep.IsEnabled)
                               {
                                   return false;
                               }

                               // Uses the same target as the execute delegate, returns false when
                               // there is none, then runs the same newest-to-oldest reversibility
                               // walk as MoveToPreviousCommand.
                               var firstOrDefault = this.Steps.Reverse().Skip(1).FirstOrDefault(s => s.Item is UserStepViewModel);
                               if (firstOrDefault == null)
                               {
                                   return false;
                               }
                               var target = (UserStepViewModel) firstOrDefault.Item;

                               foreach (WithCommand<StepViewModelBase> step in this.Steps.Reverse())
                               {
                                   if (step.Item == target)
                                   {
                                       return true;
                                   }
                                   else if (!step.Item.IsReversible)
                                   {
                                       return false;
                                   }
                               }

                               return false;
                           }));
            }
        }

        /// <summary>
        /// A null target closes the view, and the last step as target does nothing. Current values
        /// are collected with the same filters as CurrentUserStepControlValues. The call is not
        /// wrapped in ReportOnError, so a flow client exception propagates to the command.
        /// </summary>
        private async Task MoveToPrevious(StepViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                this.Close(this);
                return;
            }

            if (viewModel == this.Steps.Select(x => x.Item).LastOrDefault())
            {
                return;
            }

            if (this.CurrentUserStep != null)
            {
                this.CurrentUserStep.IsEnabled = false;
                this.MoveToPreviousCommand.RaiseCanExecuteChanged();
                this.MoveOneStepBackCommand.RaiseCanExecuteChanged();
                this.MoveNextCommand.RaiseCanExecuteChanged();
            }

            Dictionary<string, Trinket> values = this.CurrentUserStep != null
                ? this.CurrentUserStep.Controls
                    .Where(x => !string.IsNullOrEmpty(x.Output.Key))
                    .Where(x => x.Output.Value != null)
                    .ToDictionary(x => x.Output.Key, x => x.Output.Value)
                : new Dictionary<string, Trinket>();

            await this.WaitFor(() => this.flowClient.MoveToPrevious(this.session, this, this.CreateTaskScheduler(),
                this.executionInfo.Guid, viewModel.StepInstanceGuid, values));

            // As in MoveNext, the last entry of Steps becomes current again and takes the
            // execution's IsEnabled.
            this.CurrentUserStep = this.Steps
                .Select(x => x.Item)
                .LastOrDefault() as UserStepViewModel;

            if (this.CurrentUserStep != null)
            {
                this.CurrentUserStep.IsEnabled = this.IsEnabled;
                this.MoveToPreviousCommand.RaiseCanExecuteChanged();
                this.MoveOneStepBackCommand.RaiseCanExecuteChanged();
                this.MoveNextCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Cancel

        public IMvxCommand CancelCommand
        {
            get
            {
                // Each run first sets the context log's session id to the session token. The
                // cancel runs inside ReportOnError, and the controls are disposed afterwards. Only
                // KioskMode triggers a restart here; AutoLoop is not consulted. In kiosk mode
                // isClosed stays false, so the new execution's callbacks are still handled.
                return this.cancelCommand ?? (this.cancelCommand = new AsyncCommand(async () =>
                {
                    //setup context logger to use the correct session Id
                    if (this.session != null)
                    {
                        IContextLogInfo logContext = NcResolver.ContextLogInfo;
                        logContext.SessionId = this.session.Token;
                    }

                    using (new MethodCallLog("ExecutionViewModel.CancelCommand"))
                    {

                        await ErrorServiceEx.ReportOnError(this.errorService, this, () =>
                            this.WaitFor(
                                () => this.flowClient.Cancel(this.session, this.executionInfo.Guid), "Closing..."), null, null);

                        if (this.CurrentUserStep != null)
                        {
                            foreach (ControlViewModelBase viewModel in this.CurrentUserStep.Controls)
                            {
                                viewModel.Dispose();
                            }
                        }

                        if (this.KioskMode)
                        {
                            await this.Restart();
                        }
                        else
                        {
                            this.isClosed = true;
                            Close(this);
                        }
                    }
                }, () => this.IsEnabled));
            }
        }

        #endregion

        #endregion

        #endregion

        #region Steps

        #region Listener

        public event EventHandler<RemoveStepEventArgs> WillRemoveStep;
        public event EventHandler<RemoveStepEventArgs> DidRemoveStep;

        #region Steps

        private UserStepViewModel currentUserStep;

        public ResettableCollection<WithCommand<StepViewModelBase>> Steps {
            get { 
                return this.steps; 
            }
            set { 
                this.steps = value;
                this.RaisePropertyChanged(()=> this.Steps);
            }
        }

        public UserStepViewModel CurrentUserStep
        {
            get { return this.currentUserStep; }
            // Detaches the handlers from the old step's controls and disables that step, then
            // attaches handlers to the new one. If the same step is assigned again, its handlers
            // are removed and re-added without duplicates, but it is left disabled, so callers set
            // IsEnabled right after assignment.
            set
            {
                if (this.currentUserStep != null)
                {
                    foreach (ControlViewModelBase viewModel in this.currentUserStep.Controls)
                    {
                        viewModel.PropertyChanged -= this.ControlOnPropertyChanged;
                        viewModel.MoveNextTask -= this.OnMoveNextTask;
                    }

                    this.currentUserStep.IsEnabled = false;
                }

                this.currentUserStep = value;

                if (this.currentUserStep != null)
                {
                    foreach (ControlViewModelBase viewModel in this.currentUserStep.Controls)
                    {
                        viewModel.PropertyChanged += this.ControlOnPropertyChanged;
                        viewModel.MoveNextTask += this.OnMoveNextTask;
                    }
                }

                this.RaisePropertyChanged(() => CurrentUserStep);
                this.RaisePropertyChanged(() => this.IsLastUserStep);
            }
        }

        #endregion

        #region Pushed

        /// <summary>
        /// Handle step(s) being added (pushed)
        /// </summary>
        /// <param name="stepModels">Step serialized model</param>
        public void OnPushed(IEnumerable<StepModelBase> stepModels)
        {
            if (this.isClosed)
            {
                return;
            }

            // ToList makes the wrappers exactly once, so the same instances go into Steps and into
            // DidAddStep; a deferred query would build new wrappers each time it is enumerated.
            // Each wrapper binds MoveToPreviousCommand to its own step.
            IEnumerable<StepViewModelBase> viewModels = stepModels.Select(StepViewModelBase.Create);
            IEnumerable<WithCommand<StepViewModelBase>> steps = viewModels.Select(vm => new WithCommand<StepViewModelBase>(vm, new WrappingCommand(this.MoveToPreviousCommand, vm))).ToList();
            // AddRange goes through the CollectionChanged handler, which subscribes the steps and
            // fills VisibleSteps.
            this.Steps.AddRange(steps);

            foreach (WithCommand<StepViewModelBase> stepViewModel in steps)
            {
                // Each new step is marked Running and gets a completion source keyed by its
                // instance Guid; assigning by indexer replaces any entry already stored for that
                // Guid.
                stepViewModel.Item.Status = StepStatus.Running;
                TaskCompletionSource<object>  busyTask = new TaskCompletionSource<object>();
                this.stepBusyTasks[stepViewModel.Item.StepInstanceGuid] = busyTask;

                if (stepViewModel.Item is MachineStepViewModel)
                {
                    // Machine steps show progress with their client message until OnComplete or
                    // OnError settles the busy task.
                    this.progressService.WaitFor(busyTask.Task, (stepViewModel.Item as MachineStepViewModel).ClientMessage, 40, false);
                }
            }

            Monads.Do(this.DidAddStep, x => x(this, new AddStepEventArgs
            {
                Steps = steps
            }));
        }

        public class AddStepEventArgs : EventArgs
        {
            public IEnumerable<WithCommand<StepViewModelBase>> Steps;
        }

        /// <summary>
        /// Pending completion sources by step instance Guid; OnPushed fills them, and OnComplete
        /// and OnError settle and remove them.
        /// </summary>
        private Dictionary<Guid, TaskCompletionSource<object>> stepBusyTasks = new Dictionary<Guid, TaskCompletionSource<object>>(); 

        #endregion

        #region Complete

        /// <summary>
        /// Handle step complete and (possible) defer
        /// </summary>
        /// <param name="stepInstanceGuid">Id of the step instance</param>
        public async void OnComplete(Guid stepInstanceGuid)
        {
            // The busy task is settled before the isClosed check, so a progress indicator still
            // ends after the view closes.
            if (this.stepBusyTasks.ContainsKey(stepInstanceGuid))
            {
                this.stepBusyTasks[stepInstanceGuid].SetResult(null);
                this.stepBusyTasks.Remove(stepInstanceGuid);
            }

            if (this.isClosed)
            {
                return;
            }

            StepViewModelBase step = this.Steps.Select(x => x.Item).FirstOrDefault(x => x.StepInstanceGuid == stepInstanceGuid);
            if (step == null)
            {
                return;
            }

            // Deferred only when the execution supports offline mode, the step is a machine step,
            // and the flow client reports it deferred; short-circuiting means IsDeferred is called
            // only when the first two conditions hold. Because of ConfigureAwait(false), the
            // status may be set off the calling context.
            bool deferred = this.executionInfo.SupportsOfflineMode && 
                step is MachineStepViewModel &&
                await flowClient.IsDeferred(stepInstanceGuid).ConfigureAwait(false);

            if (deferred)
            {
                step.Status = StepStatus.Deferred;
            }
            else
            {
                step.Status = StepStatus.Completed;
            }
        }

        #endregion

        #region Error

        /// <summary>
        /// Handle complete error (step failed)
        /// </summary>
        /// <param name="stepInstanceGuid">Id of the step instance</param>
        /// <param name="exception">Error exception</param>
        public async void OnError(Guid stepInstanceGuid, Exception exception)
        {
            // As in OnComplete, the busy task is settled first and the entry removed, even when
            // the view is closed.
            if (this.stepBusyTasks.ContainsKey(stepInstanceGuid))
            {
                this.stepBusyTasks[stepInstanceGuid].SetResult(null);
                this.stepBusyTasks.Remove(stepInstanceGuid);
            }

            if (this.isClosed)
            {
                return;
            }

            StepViewModelBase step = this.Steps.Select(x => x.Item).FirstOrDefault(x => x.StepInstanceGuid == stepInstanceGuid);
            if (step == null)
            {
                return;
            }

            // An error whose message contains this text marks the step Deferred instead of Faulted
            // and is not reported.
            if (exception.Message.Contains("WorkflowTask not found for guid"))
            {
                step.Status = StepStatus.Deferred;
            }
            else
            {
                // A Faulted step stores the message and makes MoveNextCommand's CanExecute return
                // false.
                step.Status = StepStatus.Faulted;
                step.ErrorMessage = exception.Message;
                await this.errorService.ReportError(
                    this, null, step.ErrorMessage, null, null, null);

            }
        }

        #endregion

        #region Popped

        /// <summary>
        /// Handle step(s) being completed/removed (popped)
        /// </summary>
        /// <param name="stepInstanceGuid">Id of the step instance being completed</param>
        public void OnPopped(Guid stepInstanceGuid)
        {
            if (this.isClosed)
            {
                return;
            }

            // Unknown Guids are ignored. WillRemoveStep fires while the step is still in Steps,
            // and DidRemoveStep fires after the removal has passed through the CollectionChanged
            // handler.
            WithCommand<StepViewModelBase> step = this.Steps.FirstOrDefault(x => x.Item.StepInstanceGuid == stepInstanceGuid);
            if (step != null)
            {
                Monads.Do(this.WillRemoveStep, x => x(this, new RemoveStepEventArgs
                {
                    Step = step
                }));
                this.Steps.Remove(step);
                Monads.Do(this.DidRemoveStep, x => x(this, new RemoveStepEventArgs
                {
                    Step = step
                }));
            }
        }

        #region Step classes

        public class RemoveStepEventArgs : EventArgs
        {
            public WithCommand<StepViewModelBase> Step;
        }

        #endregion

        #region Display name

        /// <summary>
        /// Handle workflow execution name update
        /// </summary>
        /// <param name="displayName">The new name</param>
        public void OnDisplayName(string displayName)
        {
            if (this.isClosed)
            {
                return;
            }

            // Going through WorkflowTag also raises CurrentStepText.
            this.WorkflowTag = displayName;
        }

        #endregion 
        #endregion

        #endregion

        #endregion

        #region Step busy/idle

        /// <summary>
        /// Adapts a task without a result to the generic overload by returning null as its result.
        /// </summary>
        private async Task WaitFor(Func<Task> taskFunc, string message = "Working...")
        {
            await this.WaitFor<object>(async () =>
            {
                await taskFunc();
                return null;
            }, message);
        }

        /// <summary>
        /// The task is started once. If it hasn't finished within 100 ms, IsBusy is set, so a task
        /// done in 50 ms never shows busy. The finally block clears IsBusy even if the progress
        /// wait throws. The last await returns the result or rethrows the task's exception.
        /// </summary>
        private async Task<T> WaitFor<T>(Func<Task<T>> taskFunc, string message = "Working...")
        {
            var task = taskFunc();
            try
            {
                Task first = await Task.WhenAny(task, Task.Delay(100));
                if (first != task)
                {
                    this.IsBusy = true;
                }
                await this.progressService.WaitFor(task, message, 300, false);
            }
            finally
            {
                this.IsBusy = false;
            }
            return await task.ConfigureAwait(false);
        }
        #endregion

        #region Step status
        /// <summary>
        /// Only the IsComplete and IsReversible names matter here; these strings must match the
        /// step's property names.
        /// </summary>
        private void StepOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (this.isClosed)
            {
                return;
            }

            if (propertyChangedEventArgs.PropertyName == "IsComplete")
            {
                this.MoveNextCommand.RaiseCanExecuteChanged();
            }

            if (propertyChangedEventArgs.PropertyName == "IsReversible")
            {
                this.MoveNextCommand.RaiseCanExecuteChanged();
                this.MoveToPreviousCommand.RaiseCanExecuteChanged();
                this.MoveOneStepBackCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region Controls
        private void ControlOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.isClosed)
            {
                return;
            }

            // Advances on its own only when an AutoStep control becomes complete, the current step
            // has exactly one control whose output key is not null (an empty key still counts),
            // and MoveNext can execute. Execute passes no control, so SelectFirstControl gets
            // null.
            if (e.PropertyName == "IsComplete" && ((ControlViewModelBase) sender).AutoStep)
            {
                if (this.CurrentUserStep.Controls.Count(x => x.Output.Key != null) == 1 && this.MoveNextCommand.CanExecute())
                {
                    this.MoveNextCommand.Execute();
                }
            }
        }

        /// <summary>
        /// A control raising MoveNextTask advances the workflow if allowed, passing itself so
        /// SelectFirstControl knows which control triggered the move.
        /// </summary>
        private void OnMoveNextTask(ControlViewModelBase invokeControl)
        {
            if (this.isClosed)
            {
                return;
            }

            if (this.MoveNextCommand.CanExecute())
            {
                this.MoveNextCommand.Execute(invokeControl);
            }
        }
        #endregion

        #region trinket cache 

        /// <summary>
        /// Shared by every online scheduler this view model creates. It is emptied by
        /// InitFromBundle and ClearTrinketCache, but not by ReloadFromBundle or Restart.
        /// </summary>
        private ConcurrentDictionary<Guid, Trinket> trinketCache = new ConcurrentDictionary<Guid, Trinket>();

        public void ClearTrinketCache()
        {
            this.trinketCache.Clear();
        }
        #endregion
    }
}
