/*
 * Adapts a running Job inside a RuntimeSession to the presenter's execution query and mutation
 * interfaces. Screen state is built from whichever step instance the job currently holds: a user
 * step, a join step, or, at the beginning of the workflow, a transition marker alone. Two pieces
 * of mutable state are shared across calls: the last movement, and a transition marker that stays
 * set while a forward move is in flight. Pause, quit, back and reload act on the job, and pause
 * and quit-all also walk its parent chain. Subworkflows, errands and check items are started
 * through the job, then the runtime session is saved, and pinned steps are gathered from the root
 * job down to this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Authentication;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class ExecutionBridge : Bridge,
        IExecutionQuerist,
        IExecutionMutator<Response>
    {
        private readonly RuntimeSession _session;
        private readonly IExecutionSessionSaver _saver;
        private readonly Job _job;
        private readonly IControlPresenterFactory _controlPresenterFactory;
        private readonly IGridViewModeProvider _gridViewModeProvider;
        private readonly IExceptionCatcher _exceptionCatcher;
        private readonly Action<ExecutionStartInfo> _clearExecutionMemory;
        private readonly ColorCode _buttonColorCode;
        private readonly ExecutionStartInfo _executionStartInfo;
        private readonly IBleIntention _bleIntention;
        private readonly IFeedbackService _errorFeedbackService;
        private readonly TriggerContainer<UserStepRestingStateId> _triggerContainer;
        private readonly Flow.Client.Presenter.Impl.Execution.Controls.Logic.IAutoFocusControlHandler _autoFocusControlHandler;
        private readonly IScannerSubscriber _scannerSubscriber;
        private readonly IWalkLoggerService _walkLoggerService;
        /// <summary>
        /// Written as Success after a forward move, as Backward after a back move or a failed
        /// forward move away from the beginning, and as Refresh when a trigger fires or a reload
        /// starts; LastMovement reads it back.
        /// </summary>
        private ExecutionMovement _lastMovement;
        /// <summary>
        /// Some while a forward move is running and while the job is at the beginning; CreateState
        /// hands it to every WorkflowStateData, and at the beginning it is the only state there is.
        /// </summary>
        private IMaybe<TransitionData> _transition = Actually.No<TransitionData>();

        public ExecutionBridge(RuntimeSession session,
            IExecutionSessionSaver saver,
            Job job,
            IControlPresenterFactory controlPresenterFactory,
            IGridViewModeProvider gridViewModeProvider,
            IExceptionCatcher exceptionCatcher,
            Action<ExecutionStartInfo> clearExecutionMemory,
            ColorCode buttonColorCode,
            ExecutionStartInfo executionStartInfo,
            IBleIntention bleIntention,
            IFeedbackService errorFeedbackService,
            TriggerContainer<UserStepRestingStateId> triggerContainer,
            Flow.Client.Presenter.Impl.Execution.Controls.Logic.IAutoFocusControlHandler autoFocusControlHandler,
            IScannerSubscriber scannerSubscriber,
            IWalkLoggerService walkLoggerService)
            : base(exceptionCatcher)
        {
            _session = session;
            _saver = saver;
            _job = job;
            _controlPresenterFactory = controlPresenterFactory;
            _gridViewModeProvider = gridViewModeProvider;
            _exceptionCatcher = exceptionCatcher;
            _clearExecutionMemory = clearExecutionMemory;
            _buttonColorCode = buttonColorCode;
            _executionStartInfo = executionStartInfo;
            _bleIntention = bleIntention;
            _errorFeedbackService = errorFeedbackService;
            _triggerContainer = triggerContainer;
            _autoFocusControlHandler = autoFocusControlHandler;
            _scannerSubscriber = scannerSubscriber;
            _walkLoggerService = walkLoggerService;

            // At the beginning there is no current step, so the marker is seeded here; without it
            // CreateState would throw at the beginning.
            if (job.IsAtBOW)
            {
                _transition = new TransitionData().ToSome();
            }
        }

        public WorkflowStateData CurrentStateData(ExecutionMovement movement)
        {
            return CreateState(movement);
        }

        public string ThemeColorHexCodeForBanner()
        {
            // A shared header matching this workflow wins even when its ThemeColor is null, which
            // becomes an empty string; the session's banner color is used only when no header
            // matches.
            return _session.SharedWorkflowHeaders.FirstOrNone(h => h.Identity == _job.WorkflowIdentity)
                .Select(h => h.ThemeColor ?? string.Empty)
                .Otherwise(_session.FlowSession.ActiveTheme.ColorHexCodeBanner);
        }
        
        public IEnumerable<IPinnedStepQuerist> PinnedSteps()
        {
            return GetAllPinnedSteps(_job);
        }

        private IEnumerable<IPinnedStepQuerist> GetLocalPinnedSteps(Job job)
        {
            // Each pinned trail entry is counted once per step identity, so a step pinned several
            // times yields one item; pinned entries are cast to PinnedStepInstance.
            return job.Trail.Where(s => s.IsPinned()).Distinct(s => s.Step.Identity).Cast<PinnedStepInstance>().Select(CreatePinnedStepItem);
        }

        private IEnumerable<IPinnedStepQuerist> GetAllPinnedSteps(Job job)
        {
            // GetAllParentJobs yields the nearest parent first, and Reverse puts the root first:
            // for root R, child C and this job J, the order is R's pins, then C's, then J's.
            return GetAllParentJobs(job).Reverse().SelectMany(GetLocalPinnedSteps).Concat(GetLocalPinnedSteps(job));
        }

        private IEnumerable<Job> GetAllParentJobs(Job job)
        {
            // The job itself is not yielded; the walk stops at the first job whose ParentJob is
            // null.
            var parent = job.ParentJob;
            while (parent != null)
            {
                yield return parent;
                parent = parent.ParentJob;
            }
        }

        public string WorkflowName()
        {
            return _job.Title;
        }

        public bool IsAtEnd()
        {
            return _job.IsAtEOW;
        }

        public bool IsAtBeginning()
        {
            return _job.IsAtBOW;
        }

        public bool IsAtFirstStep()
        {
            // The job counts as being at its first step when there is no earlier user step
            // instance to go back to.
            return _job.PreviousUserStepInstanceOrNull() == null;
        }

        private IPinnedStepQuerist CreatePinnedStepItem(PinnedStepInstance instance)
        {
            return CreateBridge(instance);
        }

        private PinnedStepBridge CreateBridge(PinnedStepInstance pinnedStep)
        {
            // The color lookup reads ActiveTheme each time it is called, so it follows theme
            // changes made after the bridge is built.
            return new PinnedStepBridge(pinnedStep, _job,
                i => _session.FlowSession.ActiveTheme.ColorHexCodes[i],
                _controlPresenterFactory, _gridViewModeProvider, _exceptionCatcher, _buttonColorCode);
        }
        
        public Task<Response> MoveForward(Action<IMaybe<string>> onProgressMessage, Action<string, string> onCheckpoint, Action<IPinnedStepQuerist> onPinnedStepAdded, Action<IEnumerable<PinnedStepId>> onPinnedStepRemoved)
        {
            // The transition is set before the move, so state read while the move runs shows a
            // transition. On failure away from the beginning, the transition is cleared and
            // Backward is recorded before rethrowing; at the beginning the transition stays, so
            // CreateState still has something to return.
            async Task Inner()
            {
                _transition = new TransitionData().ToSome();

                try
                {
                    // Progress and checkpoint callbacks go through JobListener, and pin additions
                    // and removals go through PinnedStepListener, which is built with the same
                    // color lookup as CreateBridge.
                    await _job.MoveForward(new CompositeJobListener(new JobListener(onProgressMessage, onCheckpoint), new PinnedStepListener(_job, onPinnedStepAdded, onPinnedStepRemoved, i => _session.FlowSession.ActiveTheme.ColorHexCodes[i], _controlPresenterFactory, _gridViewModeProvider, _exceptionCatcher, _buttonColorCode)), _walkLoggerService.GetLoggerOrNull());
                }
                catch
                {
                    if (!_job.IsAtBOW)
                    {
                        _transition = Actually.No<TransitionData>();
                        _lastMovement = ExecutionMovement.Backward;
                    }

                    throw;
                }

                _lastMovement = ExecutionMovement.Success;

                // The state is saved before the transition is cleared, so the transition stays
                // visible until the save completes.
                await _job.SaveState();

                _transition = Actually.No<TransitionData>();
            }
            
            // Inner runs on the thread pool through Task.Run, and the exception catcher's RunAsync
            // turns it into the returned Response.
            return _exceptionCatcher.RunAsync(() => Task.Run(Inner));
        }

        public Task Pause()
        {
            return AsyncTask(async () =>
            {
                // Execution memory is cleared first, then every job from this one up to the root
                // is paused, nearest first.
                _clearExecutionMemory(_executionStartInfo);

                var job = _job;
                while (job != null)
                {
                    job.Pause();
                    job = job.ParentJob;
                }
            });
        }

        public Task QuitAll()
        {
            return AsyncAction(() =>
            {
                // Only the root ancestor is cancelled; this job itself is cancelled here only when
                // it has no parent.
                _clearExecutionMemory(_executionStartInfo);

                var job = _job;
                while (job.ParentJob != null)
                {
                    job = job.ParentJob;
                }

                job.Cancel();
            });
        }

        public Task QuitLocal()
        {
            return AsyncAction(() =>
            {
                _clearExecutionMemory(_executionStartInfo);
                // Only this job is cancelled, and its parents are left running.
                _job.Cancel();
            });
        }

        public void StartTriggers(IPublisher refreshScreen, Action<string> onFailure, Func<Task<bool>> preCheck)
        {
            // Each trigger firing marks the movement as Refresh and then publishes refreshScreen,
            // so the redraw sees Refresh.
            var subscription = new Receiver();
            subscription.Subscribe(() =>
            {
                _lastMovement = ExecutionMovement.Refresh;
                refreshScreen.Publish();
            });
            // Started triggers are kept in the shared trigger container, which StopTriggers stops
            // and CanScan inspects. Failures pass only their error message on to onFailure.
            _job.StartTriggers(_triggerContainer, new TriggerFactory(subscription, _bleIntention, _scannerSubscriber, preCheck, CreateTimerTriggerTicker), tdf =>
            {
                onFailure(tdf.ErrorMessage);
            });
        }

        private ITimerTicker CreateTimerTriggerTicker(double interval)
        {
            return new TimerTicker(interval);
        }

        public void StopTriggers()
        {
            _triggerContainer.Stop();
        }

        private WorkflowStateData CreateState(ExecutionMovement movement)
        {
            // Checked in order: user step first, then join step, then the transition at the
            // beginning. Any other state throws NotImplementedException.
            if (_job.CurrentUserStepInstance != null)
            {
                return new WorkflowStateData(CreateUserStepData(_job.CurrentUserStepInstance, movement), _transition);
            }

            if (_job.CurrentJoinStepInstance != null)
            {
                return new WorkflowStateData(CreateJoinStepData(_job.CurrentJoinStepInstance, _job), _transition);
            }

            if (_job.IsAtBOW)
            {
                // At the beginning with no transition set, this throws; the constructor and the
                // catch in MoveForward keep the transition set there.
                return new WorkflowStateData(_transition.Otherwise(() =>
                    throw new ProgrammerSanityException("No transition and no state found.")));
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Item creation is started like any other subtask, through StartSubTask.
        /// </summary>
        private Task<Job> CreateErrand(ItemCreationSubTask itemCreationSubTask)
        {
            return StartSubTask(itemCreationSubTask);
        }

        private async Task<Job> StartErrand(Errand errand)
        {
            // A check item starts with the current step's trinket space and the job's go-back and
            // pause restrictions. The sub workflow job takes the errand text and the check list's
            // icon, and the runtime session is saved before the job is returned.
            if (errand is CheckListSubTaskErrand checkErrand)
            {
                var task = (CheckListSubTask)errand.ParentSubTask;
                var execution = await task.StartCheckItem(_job.CreateEmbeddedWorkflowSupplier(_session), _job.ChildContextCreator, await _job.GetTrinketSpaceForCurrentStep(), checkErrand, _job.PreventUserGoBack, _job.PreventUserToPause);
                var job = await _job.CreateSubWorkflowJob(execution, errand.Text, task.IconString);
                await _saver.SaveRunTimeSessionAsync();
                return job;
            }

            if (errand is CreatedSubTaskErrand created)
            {
                // A created errand is reverted rather than started new, and no trinket space is
                // passed. Execution memory is cleared, then the session and the new sub workflow's
                // own state are both saved.
                var execution = await created.Revert(_job.CreateEmbeddedWorkflowSupplier(_session), _job.ChildContextCreator, _job.PreventUserGoBack, _job.PreventUserToPause);
                var subWorkflow = await _job.CreateSubWorkflowJob(execution, errand.Text, created.ParentSubTask.IconString);
                _clearExecutionMemory(_executionStartInfo);
                await _saver.SaveRunTimeSessionAsync();
                await subWorkflow.SaveState();
                return subWorkflow;
            }

            // Thrown for any errand that is neither a check list errand nor a created one.
            throw new ProgrammerSanityException("Unknown task type.");
        }

        private async Task<Job> StartSubTask(SubTask subtask)
        {
            // A fresh subtask gets the current step's trinket space but, unlike a check item, no
            // go-back or pause flags.
            var execution = await subtask.StartNew(_job.CreateEmbeddedWorkflowSupplier(_session), _job.ChildContextCreator, await _job.GetTrinketSpaceForCurrentStep());
            var job = await _job.CreateSubWorkflowJob(execution, subtask.Text, subtask.IconString);
            await _saver.SaveRunTimeSessionAsync();
            return job;
        }

        private UserStepData CreateUserStepData(UserStepInstance step, ExecutionMovement movement)
        {
            // Both colors are parsed again from the live theme on each call rather than taken from
            // _buttonColorCode, and each falls back to the default button color when parsing gives
            // nothing.
            var stepBridge = new UserStepBridge(step, _controlPresenterFactory, _gridViewModeProvider,
                _job.ExecutionIdentity, _exceptionCatcher, StartSubTask, StartErrand, CreateErrand,
                ColorCode.Parse(_session.FlowSession.ActiveTheme.ColorHexCodeButton).Otherwise(StandardColorCodes.ButtonDefaultColorCode),
                ColorCode.Parse(ThemeColorHexCodeForBanner()).Otherwise(StandardColorCodes.ButtonDefaultColorCode),
                _errorFeedbackService, movement, _autoFocusControlHandler);
            // One bridge object fills both roles that UserStepData takes.
            return new UserStepData(stepBridge, stepBridge);
        }

        private JoinStepData CreateJoinStepData(JoinStepInstance step, Job job)
        {
            var stepBridge = new JoinStepBridge(step, job, _exceptionCatcher);
            return new JoinStepData(stepBridge, stepBridge);
        }

        public bool CanGoBack()
        {
            return _job.CanMoveBackOneStep();
        }

        public bool CanQuit()
        {
            return _job.CanCancel;
        }

        public bool CanPause()
        {
            return _job.CanPause;
        }

        public Task<IReadOnlyCollection<PinnedStepId>> MoveBack()
        {
            return AsyncFunc(() =>
            {
                // MoveBackOneStep returns the trail entries it removed, and the movement is
                // recorded only after it returns.
                var removed = _job.MoveBackOneStep();

                 _lastMovement = ExecutionMovement.Backward;

                 // Only removed pinned steps whose identity no longer appears among the job's
                 // local pinned steps are reported, so a step still pinned by another trail entry
                 // stays shown.
                 return removed.Where(p => p.IsPinned()).Where(p => _job.GetLocalPinnedSteps().All(s => s.Step.Identity != p.Step.Identity)).Select(p => new PinnedStepId(p.Step.Identity)).ToList();
            }).Select(m => m.Otherwise(() => new List<PinnedStepId>())).Select(list => (IReadOnlyCollection <PinnedStepId>)list);
        }

        public ExecutionMovement LastMovement()
        {
            return _lastMovement;
        }

        private static SubworkflowType ToSubworkflowType(SubTask subTask)
        {
            // VerbSubTask and every unlisted subtask type both map to Classic.
            switch (subTask)
            {
                case VerbSubTask _:
                    return SubworkflowType.Classic;

                case ItemCreationSubTask _:
                    return SubworkflowType.Errand;

                case CheckListSubTask _:
                    return SubworkflowType.CheckItem;

                default:
                    return SubworkflowType.Classic;
            }
        }

        public bool IsSubworkflow(out SubworkflowType type)
        {
            // Any job with a parent counts as a subworkflow. Its type comes from the subtask that
            // the parent's current user step holds for this execution, and is Classic when the
            // parent has no current user step or no matching subtask.
            type = SubworkflowType.Classic;
            if (_job.ParentJob != null)
            {
                type = Actually.IfNotNull(_job.ParentJob.CurrentUserStepInstance)
                    .Bind(step => step.SubtaskForExecution(_job.ExecutionIdentity))
                    .Select(ToSubworkflowType)
                    .Otherwise(SubworkflowType.Classic);
                return true;
            }

            return false;
        }

        public ColorCode ThemeColorCodeForButton()
        {
            return _buttonColorCode;
        }

        public IMaybe<LinkedWorkflowData> LinkedWorkflow(IStartErrorHandler startErrorHandler)
        {
            var endStep = _job.CurrentEndStepInstance;
            // A link is offered only at the end of the workflow, when the end step names a
            // non-empty next workflow; missing start trinkets become an empty dictionary.
            if (_job.IsAtEOW && endStep != null && endStep.NextWorkflowIdentifierOrEmpty != Guid.Empty)
            {
                var bridge = new LinkedWorkflowBridge(_exceptionCatcher, endStep.NextWorkflowIdentifierOrEmpty, endStep.LinkedStartTrinkets ?? new TrinketDictionary(), async (workflowId, trinkets) =>
                {
                    // The start callback saves the session after starting the local job and
                    // returns the new execution id. Any exception is returned on the error side of
                    // the Either rather than thrown.
                    try
                    {
                        var execution = await _session.StartLocalJob(workflowId, trinkets);
                        await _saver.SaveRunTimeSessionAsync();
                        return new Either<Guid, Exception>(execution.ExecutionIdentity);
                    }
                    catch (Exception e)
                    {
                        return new Either<Guid, Exception>(e);
                    }
                }, startErrorHandler);
                return new LinkedWorkflowData(bridge, bridge).ToSome();
            }

            return Actually.No<LinkedWorkflowData>();
        }

        public Guid WorkflowIdentity()
        {
            return _job.WorkflowIdentity;
        }

        public Task<Response> Reload()
        {
            // The movement is set to Refresh synchronously, before the reload task runs, so it
            // reads Refresh even when the reload fails.
            _lastMovement = ExecutionMovement.Refresh;

            return AsyncTask(async () =>
            {
                // The job is reloaded before its state is saved, so the saved state is the
                // reloaded one.
                await _job.Reload();
                await _job.SaveState();
            });
        }

        public bool CanReload()
        {
            return _job.CanReload;
        }

        public IMaybe<int> AutoForwarding()
        {
            return _job.AutoForwarding;
        }

        public bool CanScan()
        {
            // Reflects only the triggers registered by StartTriggers; before that call, or after a
            // stop, the container decides what this returns.
            return _triggerContainer.HasScannerTrigger();
        }

        public bool HasBleIntention()
        {
            return _bleIntention.IsRunning();
        }

        public List<ClientAuthenticationDefinition> RunTimeAuthenticationDefinitions()
        {
            return _session.GetRunTimeAuthenticationDefinitions(_job.WorkflowIdentity).Select(d => ClientAuthenticationDefinitionConverter.Convert(d)).ToList();
        }

        public IMaybe<Guid> ParentExecutionId()
        {
            // None when the job has no parent, otherwise the parent's execution id.
            return Actually.FromNullable(_job.ParentJob?.ExecutionIdentity);
        }

        /// <summary>
        /// The inbox the execution was taken from, if any.
        /// </summary>
        public IMaybe<Guid> InboxId() => _executionStartInfo.InboxId;

        public Guid ExecutionId()
        {
            return _job.ExecutionIdentity;
        }
    }
}
