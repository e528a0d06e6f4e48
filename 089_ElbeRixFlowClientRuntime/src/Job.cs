namespace ElbeRix.Flow.Client.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Client.Runtime.JobState;
    using ElbeRix.Flow.Engine;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Model;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.State.Extensions;
    using ElbeRix.Flow.Engine.Runtime.Step;
    using ElbeRix.Flow.Engine.Runtime.UI;
    using ElbeRix.Framework.Util;

    public class Job
    {
        private readonly UserWorkflowExecution execution;

        private readonly IJobEnvironment environment;

        private readonly Job parentJobOrNull;

        private readonly JobStateContainer container;

        private readonly string title;

        private readonly string icon;

        private readonly string receivedJobKeyOrNull;

        internal Job(UserWorkflowExecution execution, IJobEnvironment environment, JobStateContainer container,
                    string title, string icon, string receivedJobKeyOrNull = null)
            : this(execution, environment, container, null, title, icon, receivedJobKeyOrNull)
        { }

        internal Job(UserWorkflowExecution execution, IJobEnvironment environment, JobStateContainer container,
                     Job parentJobOrNull, string title, string icon, string receivedJobKeyOrNull = null)
        {
            this.container = container;
            this.execution = execution;
            this.environment = environment;
            this.parentJobOrNull = parentJobOrNull;
            this.icon = icon; // can be null. The outdated icon of a handed over Job is considered better than nothing
            this.title = title;
            this.receivedJobKeyOrNull = receivedJobKeyOrNull;
        }

        public Guid ExecutionIdentity
        {
            get
            {
                return this.execution.Identity;
            }
        }

        public Guid? ProcessIdentity
        {
            get
            {
                return this.execution.ProcessIdentity;
            }
        }

        public Guid WorkflowVersion
        {
            get
            {
                return this.execution.WorkflowVersion;
            }
        }

        public Guid WorkflowIdentity
        {
            get
            {
                return this.execution.WorkflowIdentity;
            }
        }

        public IEnumerable<string> WorkflowIcons
        {
            get
            {
                return this.execution.WorkflowIcons;
            }
        }

        internal IEnumerable<Guid> SuitcaseVersionIdentifiers
        {
            get
            {
                // Lists the suitcase identity of every offline dataset across all lanes.
                // Duplicates are not removed.
                return this.execution.Workflow.Lanes.SelectMany(l => l.OfflineDatasets).Select(d => d.SuitcaseIdentity);
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public string Icon
        {
            get
            {
                return this.icon;
            }
        }

        /// <summary>
        /// Whether this work is already in progress, or whether we haven't even started the first step.
        /// </summary>
        public bool IsOngoing
        {
            get
            {
                // Pickup counts as the beginning of work just like Initial, so a job picked up
                // from another lane is not ongoing until it moves on.
                if (this.IsAtBOW || this.IsAtEOW)
                {
                    // we are at the start or end of our work, so it is not in progress
                    return false;
                }
                else if (this.execution.State.PreviousState.IsInitial())
                {
                    // at the first step, everything else already returned false.
                    // however, if we have started a subworkflow, we are clearly working on this
                    // workflow already
                    if (this.execution.State.IsUser() && this.execution.State.AsUser().UserStepInstance.HasStartedSubworkflows)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (this.execution.State.IsUser() && this.execution.State.AsUser().IsFinal)
                {
                    // Since we are no longer at the first step (previous one check), this must be the last
                    // step. As we are not yet at the end of our work (first EOW check), our work is
                    // awaiting completion of one or more subworkflows
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool IsAtBOW
        {
            get
            {
                // IsAtBOW and IsAtEOW cannot both be true, since one checks Initial or Pickup and
                // the other checks End.
                return this.execution.State.IsInitial() || this.execution.State.IsPickup();
            }
        }

        public bool IsAtEOW
        {
            get
            {
                return this.execution.State.IsEnd();
            }
        }

        public bool IsOnHold
        {
            get
            {
                // A hold that may already continue is not reported as on hold. RefreshHoldStatus
                // is what updates CanContinue.
                return this.execution.State.IsHold() && !this.execution.State.AsHold().CanContinue;
            }
        }

        public bool IsPartOfProcess
        {
            get
            {
                return this.ProcessIdentity.HasValue;
            }
        }

        public bool HasCreatedParallelTracks
        {
            get
            {
                // The execution's own identity is excluded, so a lone execution does not count as
                // having parallel tracks.
                return this.execution.AllParallellExecutions.Where(g => g != this.ExecutionIdentity).Any();
            }
        }

        public bool PreventUserGoBack => this.execution.ExecutionContext.PreventUserGoBack;

        public bool PreventUserToPause => this.execution.ExecutionContext.PreventUserToPause;

        public bool HasCrossedSwimlane
        {
            get
            {
                return this.Trail.Any(i => i.IsHandover());
            }
        }

        public async Task<bool> RefreshHoldStatus()
        {
            if (!this.execution.State.IsHold())
            {
                return false;
            }
            else
            {
                // Hold may continue only when every parallel track in this execution group, other
                // than this execution itself, reports Completed. An empty status list also lets it
                // continue. This throws if CurrentExecutionGroupKey has no value, so a hold state
                // is expected to carry a group key.
                this.execution.State.AsHold().CanContinue = !(await this.environment.ParallelTrackDispatcher.GetParallelTrackStatuses(this.execution.CurrentExecutionGroupKey.Value)).Any(e => e.Status != ParallelTrackInfo.ParallelTrackStatus.Completed && e.ExecutionIdentity != this.ExecutionIdentity);

                // Returns the freshly recomputed state, so true means still blocked by at least
                // one other incomplete track.
                return this.IsOnHold;
            }
        }

        /// <summary>
        /// Determines whether there's literally no way forward from this job. Note that this may still
        /// return true when there are incomplete tasks that must complete first.
        /// </summary>
        public bool CanMoveForward
        {
            get
            {
                return this.execution.CanMoveForward;
            }
        }

        public Job ParentJob
        {
            get
            {
                return this.parentJobOrNull;
            }
        }

        /// <summary>
        /// Attempts to complete the current step and become absorbed by the next.
        /// </summary>
        /// <returns>True if this job is not waiting for an external action to complete before continuing.</returns>
        public Task<bool> MoveForward()
        {
            return this.MoveForward(null);
        }

        /// <summary>
        /// Attempts to complete the current step and become absorbed by the next.
        /// </summary>
        /// <param name="listener">Listener for events about handovers</param>
        /// <param name="walkLogger">Logs the engine's walk through the steps; none when null</param>
        /// <returns>True if this job is not waiting for an external action to complete before continuing.</returns>
        public async Task<bool> MoveForward(IJobListener listener = null, IWalkLogger walkLogger = null)
        {
            // The lane must be read before moving forward, because afterwards LastStep reflects
            // the new step. Handover and finish calls report the lane the move started from.
            bool fromOfflineLane = this.execution.State.LastStep().Lane.CanRunOffline;
            JobListenerForwarder listenerForwarder = new JobListenerForwarder(listener, this, fromOfflineLane);
            var engineResult = await this.execution.MoveForward(listenerForwarder, walkLogger);

            if (engineResult.IsFailure)
            {
                // Engine failures surface as client exceptions with translated text, not as a
                // false return. False is kept for waiting on an external action.
                throw engineResult.Failure.ToClientException(this.environment.Translations);
            }

            if (!engineResult.Result)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool CanMoveBackTo(UserStepInstance stepInstance)
        {
            return this.execution.CanMoveBackTo(stepInstance);
        }

        /// <summary>
        /// Finds the user step furthest back in history that we can still go to.
        /// </summary>
        /// <returns>
        /// The oldest user step which would return true for CanMoveBackTo if we called it. Null if
        /// we CanMoveBackTo(current step) is false - that is, if there is no completed user step that
        /// precedes us.
        /// </returns>
        public UserStepInstance OldestReachableUserStepOrNull()
        {
            return this.execution.OldestReachableUserStepOrNull();
        }

        /// <summary>
        /// Moves back to the previous user step.
        /// </summary>
        /// <returns>The steps that are being left.</returns>
        /// <exception cref="InvalidOperationException">
        /// If there is no user step that can be moved back to.
        /// See <see cref="CanMoveBackTo"/> for a predicate.
        /// </exception>
        public IEnumerable<WorkflowStepInstance> MoveBack(UserStepInstance stepInstance)
        {
            return this.execution.MoveBack(stepInstance);
        }

        public Task SaveState()
        {
            return this.execution.Save();
        }

        public void Cancel()
        {
            this.container.Cancel(this.ExecutionIdentity);
        }

        public void Pause()
        {
            this.container.Pause(this);
        }

        /// <summary>
        /// A job may be paused unless its workflow prevents it.
        /// </summary>
        public bool CanPause => !PreventUserToPause;

        /// <summary>
        /// Only a job standing on a user step whose design allows it can reload that step.
        /// </summary>
        public bool CanReload => this.execution.State.IsUser() && (CurrentUserStepInstance?.UserStep.AllowReloading ?? false);

        /// <summary>
        /// Runs the current user step's preparation again with the trinkets it has.
        /// </summary>
        public async Task Reload()
        {
            if (this.execution.State.IsUser())
                await this.execution.State.AsUser().Reload(this.execution.ExecutionContext);
        }

        /// <summary>
        /// The delay after which the current user step moves on by itself, if it does.
        /// </summary>
        public IMaybe<int> AutoForwarding => CurrentUserStepInstance?.AutoMoveForwardInMs ?? Actually.No<int>();

        /// <summary>
        /// Starts the event triggers of the current user step; each firing reloads the step.
        /// </summary>
        public void StartTriggers(TriggerContainer<ElbeRix.Flow.Engine.Runtime.State.UserStepRestingStateId> container,
            ElbeRix.Flow.Engine.Model.Triggers.ITriggerFactory factory, Action<ElbeRix.Flow.Engine.Model.Triggers.TriggerDataFailure> onFailure)
        {
            if (this.execution.State.IsUser())
                this.execution.State.AsUser().StartTriggers(container, factory, this.execution.ExecutionContext, onFailure);
        }

        public bool CanCancel
        {
            get
            {
                // A job that has spawned parallel tracks cannot be cancelled until it reaches the
                // end, since the other tracks depend on it.
                if (this.HasCreatedParallelTracks && !this.IsAtEOW)
                    return false;

                // Once process work has crossed a swimlane, cancelling is allowed only at the end.
                // Before that, the other lane already holds part of the work.
                if (this.IsPartOfProcess && this.HasCrossedSwimlane)
                    return this.IsAtEOW;

                return true;
            }
        }

        private void BecomeConsumed()
        {
            // Only jobs that arrived through a handover have a received key. Locally started jobs
            // have nothing to mark as consumed.
            if (this.receivedJobKeyOrNull != null)
                this.container.SetIsConsumed(this.receivedJobKeyOrNull);
        }

        // ================= Access to execution state shortcuts ==========================

        public UserStepInstance CurrentUserStepInstance
        {
            get
            {
                // Null whenever the current state is not a user step, such as hold, end or
                // initial.
                return this.execution.State.IsUser() ? this.execution.State.AsUser().UserStepInstance : null;
            }
        }

        public EndStepInstance CurrentEndStepInstance
        {
            get
            {
                // Both checks are needed: the state can be End while the last step instance is not
                // an end step, and then null is returned instead of a mismatched instance.
                return this.execution.State.IsEnd() && this.execution.State.LastStepInstance().IsEnd() ? this.execution.State.AsEnd().EndStepInstance : null;
            }
        }

        public JoinStepInstance CurrentJoinStepInstance
        {
            get
            {
                // Null unless the job is held at a join.
                return this.execution.State.IsHold() ? this.execution.State.AsHold().JoinStepInstance : null;
            }
        }

        public IReadOnlyList<InteractionItem> InteractionItems
        {
            get
            {
                if (this.execution.State.IsUser())
                {
                    return this.execution.State.AsUser().UserStepInstance.InteractionItems;
                }
                else
                {
                    // A fresh empty list is returned when not at a user step. Changes to it affect
                    // nothing.
                    return new List<InteractionItem>();
                }
            }
        }

        public ValueTask<ITrinketSpace> GetTrinketSpaceForCurrentStep()
        {
            // The space is built from the last step instance's step, which may differ from the
            // current user step while on hold or at the end.
            return Execution.CreateTrinketSpaceForStep(this.TrinketSpace, this.execution.ExecutionContext, this.execution.State.LastStepInstance().Step);
        }

        internal ITrinketSpace TrinketSpace
        {
            get
            {
                return this.execution.State;
            }
        }

        public ICanCreateExecutionContexts ChildContextCreator
        {
            get
            {
                return this.execution.ChildContextCreator;
            }
        }

        public IEnumerable<WorkflowStepInstance> Trail
        {
            get
            {
                return this.execution.Trail;
            }
        }

        /// <summary>
        /// The sub-workflow is started through the container and linked to this job by its
        /// execution identity.
        /// </summary>
        public ValueTask<Job> CreateSubWorkflowJob(UserWorkflowExecution execution, string title, string icon)
        {
            return this.container.StartSubWorkflowJob(execution, this.ExecutionIdentity, title, icon);
        }

        public IWorkflowSupplier CreateEmbeddedWorkflowSupplier(IWorkflowSupplier outer)
        {
            return new EmbeddedWorkflowSupplier(this.execution.Workflow, outer);
        }

        private async Task DoHandover(DeliverableWorkflowExecution execution, IJobListener listener, bool fromOffline, bool alreadyStarted)
        {
            // The handed-over execution has no notion of its title really, so copy it here.
            execution.Title = this.execution.Title;

            await this.environment.HandoverJob(execution, this.title, this.icon, fromOffline, alreadyStarted);
            // Listeners hear of the handover only after the environment has taken the job.
            listener.Do(x => x.OnHandover());
        }

        private Task FinishHandover(Guid handoverIdentity, bool fromOffline)
        {
            return this.environment.FinishHandover(handoverIdentity, this.title, this.icon, fromOffline);
        }

        /// <summary>
        /// Adapts engine execution events to the client job listener and adds the job's own consume
        /// and handover work. The listener may be null; Do is used for every call to it.
        /// </summary>
        private class JobListenerForwarder : IUserWorkflowExecutionListener
        {
            private IJobListener listener;
            private Job job;
            private bool fromOfflineLane;

            public JobListenerForwarder(IJobListener listener, Job job, bool fromOfflineLane)
            {
                this.listener = listener;
                this.job = job;
                this.fromOfflineLane = fromOfflineLane;
            }

            public void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace)
            {
                listener.Do(x => x.OnEnteredStep(stepInstance));
            }

            public void OnExitedStep(WorkflowStepInstance stepInstance)
            {
                listener.Do(x => x.OnExitedStep(stepInstance));
            }

            public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances)
            {
                listener.Do(x => x.OnBacktrack(stepInstances));
            }

            public async Task OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance fromHandoverStepOrNull)
            {
                // The received job is marked consumed before listeners are notified, so a listener
                // reacting to OnFinished already sees it consumed.
                this.job.BecomeConsumed();
                if (nextWorkflowOrNull != null)
                    this.job.container.SetStartTrinkets(nextWorkflowOrNull.WorkflowIdentifier, nextWorkflowOrNull.StartTrinketSpace);

                // Listeners get Guid.Empty when there is no linked next workflow.
                listener.Do(x => x.OnFinished(resultOrNull, nextWorkflowOrNull != null ? nextWorkflowOrNull.WorkflowIdentifier : Guid.Empty));

                // The handover is finished only after listeners were notified of the finish.
                if (fromHandoverStepOrNull != null)
                {
                    await this.job.FinishHandover(fromHandoverStepOrNull.Identity, this.fromOfflineLane);
                }
            }

            public async Task OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted)
            {
                await this.job.DoHandover(execution, this.listener, this.fromOfflineLane, alreadyStarted);
            }
        }
    }
}
