/*
 * Runs one user workflow instance as a chain of resting states. An instance is built from a user
 * entry point, from a delivered handover, or from packed storage, and each way subscribes to the
 * execution context's child-finished event. MoveForward walks from the current resting state to
 * the next one and reports step exits, entries, spawned executions, backtracks and completion to
 * an optional listener. It also pushes a parallel level when spawned executions might join.
 * MoveBack rewinds to an earlier user step, and Save and Read persist the execution through the
 * context's state storage by way of Pack and the packing constructor.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Diagnostics;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Logging;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Contexts;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class UserWorkflowExecution : Execution, ICanBePacked
    {
        /// <summary>
        /// Workflow model this execution follows, set once in each constructor: from the entry
        /// point, from the pickup step's workflow, or from the supplier by packed version.
        /// </summary>
        private readonly Workflow workflow;
        /// <summary>
        /// Current resting state, wrapped in Storable so Pack can store it separately and keep only
        /// its identifier; MoveForward replaces it on arrival and MoveBack replaces it with the
        /// target user state.
        /// </summary>
        private Storable<RestingState> state;
        private readonly IExecutionContext context;
        /// <summary>
        /// Levels of execution identities awaited in parallel; the deliverable and packing
        /// constructors overwrite this default with the stack they carry.
        /// </summary>
        private readonly ParallelExecutionStack parallelExecutions = new ParallelExecutionStack();



        /// <summary>
        /// Uses the first user entry point that the given roles may start, and throws
        /// ProgrammerSanityException when there is none.
        /// </summary>
        public static UserWorkflowExecution Start(Workflow workflow, IEnumerable<string> roles, ICanCreateExecutionContexts contextCreator, ITrinketSpace startTrinketSpace, Guid? processIdentity, IWorkflowSupplier workflowSupplier)
        {
            var entryPoint = workflow.FindUserEntryPoints(roles).FirstOrDefault();
            if (entryPoint == null)
                throw new ProgrammerSanityException("The workflow cannot be started by the given role profile.");

            return new UserWorkflowExecution(entryPoint, contextCreator, startTrinketSpace, processIdentity, workflowSupplier);
        }

        /// <summary>
        /// Same as the overload above, starting with an empty TrinketDictionary.
        /// </summary>
        public static UserWorkflowExecution Start(Workflow workflow, IEnumerable<string> roles, ICanCreateExecutionContexts contextCreator, Guid? processIdentity, IWorkflowSupplier workflowSupplier)
        {
            return Start(workflow, roles, contextCreator, new TrinketDictionary(), processIdentity, workflowSupplier);
        }

        public UserWorkflowExecution(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, Guid? processIdentity, IWorkflowSupplier workflowSupplier)
            : this(entryPoint, contextCreator, new TrinketDictionary(), processIdentity, workflowSupplier)
        {
        }

        public UserWorkflowExecution(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid realWorkflowVersion)
            : this(entryPoint, contextCreator, new TrinketDictionary(), processIdentity, workflowSupplier, realWorkflowVersion)
        {
        }

        /// <summary>
        /// Passes Guid.Empty as the real workflow version.
        /// </summary>
        public UserWorkflowExecution(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, ITrinketSpace startTrinketSpace, Guid? processIdentity, IWorkflowSupplier workflowSupplier)
            : this(entryPoint, contextCreator, startTrinketSpace, processIdentity, workflowSupplier, Guid.Empty)
        {
        }

        /// <summary>
        /// Starts a new <see cref="UserWorkflowExecution"/> in given <see cref="UserEntryPoint"/>.
        /// </summary>
        public UserWorkflowExecution(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, ITrinketSpace startTrinketSpace, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid realWorkflowVersion)
            : base(Guid.NewGuid())
        {
            // Identity here is the fresh Guid passed to the base constructor, so the context is
            // keyed by this new execution.
            var context = contextCreator.CreateExecutionContext(entryPoint.Workflow.Version, Identity, processIdentity, workflowSupplier, realWorkflowVersion);


            // The context's common trinkets come first in the chain, followed by the caller's
            // start trinkets.
            var trinkets = new ChainedTrinketSpace(
                context.CommonTrinkets,
                startTrinketSpace);

            // A transient state with no predecessor exists only to derive the first resting state
            // from the entry point.
            var nextState = new TransientState(null, trinkets, context).CreateNextState(new TransientEntryPoint(entryPoint));

            this.workflow = entryPoint.Workflow;
            this.state = nextState;
            this.context = context;

            // Lets finished child executions update the subtasks of the current user step.
            context.ChildExecutionFinished += Context_ChildExecutionFinished;
        }

        /// <summary>
        /// Resumes an execution handed over from elsewhere, keeping the deliverable's execution
        /// identity, process identity, title and parallel stack.
        /// </summary>
        public UserWorkflowExecution(DeliverableWorkflowExecution deliverable, ICanCreateExecutionContexts contextCreator, IWorkflowSupplier workflowSupplier)
            : base(deliverable.ExecutionIdentity)
        {
            var context = contextCreator.CreateExecutionContext(deliverable.WorkflowVersion, deliverable.ExecutionIdentity, deliverable.ProcessIdentity, workflowSupplier);

            var trinkets = new ChainedTrinketSpace(context.CommonTrinkets, deliverable.Trinkets);

            // The workflow is taken from the pickup step rather than looked up by version.
            var pickupState = PickupRestingState.Create(deliverable, context, trinkets);

            this.workflow = pickupState.PickupStepInstance.Step.Workflow;
            this.state = pickupState;
            this.Title = deliverable.Title;
            this.context = context;
            this.parallelExecutions = deliverable.ParallelExecutionStack;

            context.ChildExecutionFinished += Context_ChildExecutionFinished;
        }

        /// <summary>
        /// Acts only while resting in a user state: each subtask of each SubTaskListItem receives
        /// the child's identity, result and reversibility, and its own method decides whether it
        /// applies.
        /// </summary>
        private void Context_ChildExecutionFinished(Object sender, ChildExecutionFinishedEventArgs e)
        {
            if (this.State.IsUser())
            {
                foreach (var subTask in this.State.AsUser().UserStepInstance.InteractionItems.OfType<SubTaskListItem>().SelectMany(i => i.SubTasks))
                    subTask.HandleChildExecutionFinishedIfStartedByMe(e.ExecutionIdentity, e.ResultOrNull, e.Reversible);
            }
        }

        private ITrinketSpace ResolvePublicProperties(ITrinketSpace trinkets)
        {
            return WorkflowExtensions.ResolvePublicProperties(this.Workflow, trinkets);
        }


        public IExecutionContext ExecutionContext
        {
            get
            {
                return this.context;
            }
        }

        /// <summary>
        /// The same context object also serves as the factory for child contexts.
        /// </summary>
        public ICanCreateExecutionContexts ChildContextCreator
        {
            get
            {
                return this.context;
            }
        }

        /// <summary>
        /// Not continuable gives false; a user state needs acceptable output; a hold state needs
        /// CanContinue; every other continuable state can move on.
        /// </summary>
        public bool CanMoveForward
        {
            get
            {
                if (!this.State.IsContinuable())
                    return false;
                else if (this.State.IsUser())
                    return this.State.AsUser().UserStepInstance.IsOutputAcceptable;
                else if (this.State.IsHold())
                    return this.State.AsHold().CanContinue;
                else
                    return true;
            }
        }

        public IEnumerable<string> WorkflowIcons
        {
            get
            {
                return this.Workflow.GetWorkflowIconNames();
            }
        }

        public Guid WorkflowVersion
        {
            get
            {
                return this.Workflow.Version;
            }
        }

        public Guid WorkflowIdentity
        {
            get
            {
                return this.Workflow.Identity;
            }
        }

        public Workflow Workflow
        {
            get
            {
                return this.workflow;
            }
        }

        public Guid? ProcessIdentity
        {
            get
            {
                return this.context.ProcessIdentity;
            }
        }

        public IEnumerable<WorkflowStepInstance> Trail
        {
            get
            {
                return this.State.FullTrail;
            }
        }

        public RestingState State
        {
            get
            {
                return this.state.Thing;
            }
        }

        /// <summary>
        /// Identity of the top parallel level, handed to every SpawnedExecutionForwarder so spawned
        /// executions join the current group.
        /// </summary>
        public Guid? CurrentExecutionGroupKey
        {
            get
            {
                return parallelExecutions.CurrentLevelIdentity;
            }
        }

        public IEnumerable<Guid> AllParallellExecutions
        {
            get { return parallelExecutions.CurrentLevelExecution; }
        }

        public SharedMultilanguageString Title
        {
            get; set;
        }

        /// <summary>
        /// First entry point instance in the trail; its timestamp is sent when the workflow end is
        /// registered.
        /// </summary>
        internal EntryPointInstance EntryPointInstance
        {
            get
            {
                return this.Trail.OfType<EntryPointInstance>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns true when the walk rests in a non-end state, false when it reaches an end state,
        /// or the walk's failure when it does not arrive. Throws InvalidOperationException when
        /// CanMoveForward is false. The state changes only on arrival.
        /// </summary>
        public ResultOrFailure<bool, WorkflowFailure> MoveForward(IUserWorkflowExecutionListener listener)
        {
            var measurementContext = new ExecutionMoveForwardContext()
            {
                Identity = this.Identity,
                Title = this.Title.GetDefaultValueOrNull(),
                StateType = this.State.GetType().Name
            };

            // Evaluated on the starting state's last step before walking; when both the lane and
            // the context allow offline running, end registration is skipped.
            var offline = this.State.LastStep().Lane.CanRunOffline && context.IsOfflineCapable;

            return RootTimeMeasurement.Measure<ResultOrFailure<bool, WorkflowFailure>>("MOVE_FORWARD", measurementContext,
                measurement =>
                {
                    measurement.LogContextDebug("Start");

                    if (!this.CanMoveForward)
                    {
                        if (!this.State.IsContinuable())
                        {
                            measurement.LogContextError("Workflow is in state, which does not allow to move forward. ");
                            throw new InvalidOperationException("Workflow is in state, which does not allow to move forward. ");
                        }
                        else if (this.State.IsUser())
                        {
                            measurement.LogContextError("Incorrect input in User Step. ");
                            throw new InvalidOperationException("Incorrect input in User Step. ");
                        }
                        else if (this.State.IsHold())
                        {
                            measurement.LogContextError("Workflow is on hold and cannot move forward. ");
                            throw new InvalidOperationException("Workflow is on hold and cannot move forward. ");
                        }
                    }

                    var continuable = (IAmContinuable)this.State;
                    // This forwarder serves only the start of the walk; each Next call gets a new
                    // one so spawned executions are collected per step.
                    var spawned = new SpawnedExecutionForwarder(this.Identity, context.ParallelTrackDispatcher, context.ProcessIdentity, CurrentExecutionGroupKey);
                    var walk = continuable.WalkToNextRestingState(context, spawned);

                    while (walk.Status == Walk.WalkStatus.Walking)
                    {
                        var prev = walk.Current;

                        spawned = new SpawnedExecutionForwarder(this.Identity, context.ParallelTrackDispatcher, context.ProcessIdentity, CurrentExecutionGroupKey);
                        var status = walk.Next(spawned, measurement);

                        if (spawned.SpawnedExecutions.Any())
                        {
                            // With more than a single continuation, only executions whose handover
                            // step might join are awaited. Example: a step spawns A and B, only B
                            // might join, and the stack is empty, so the pushed level is [this,
                            // B]; with levels already present, only [B] is pushed.
                            if (!spawned.IsSingleContinuation)
                            {
                                var executionsToAwaitInParallel = spawned.SpawnedExecutions.Where(e => e.HandoverStepInstance.HandoverStep.MightJoin()).Select(e => e.ExecutionIdentity).ToList();

                                if (executionsToAwaitInParallel.Any())
                                {
                                    if (!this.parallelExecutions.Any)
                                        executionsToAwaitInParallel = this.Identity.Yield().Union(executionsToAwaitInParallel).ToList();

                                    this.parallelExecutions.PushLevel(executionsToAwaitInParallel);
                                }
                            }

                            // Spawned executions are delivered with the parallel stack as it
                            // stands after any push above, and with trinkets resolved to the
                            // workflow's public properties.
                            var trinkets = this.ResolvePublicProperties(walk.CurrentTrinkets);
                            if (listener != null)
                            {
                                foreach (var spawnedExecution in spawned.SpawnedExecutions)
                                    listener.OnSpawned(spawnedExecution.ToDeliverable(this.parallelExecutions, trinkets), false);
                            }
                        }

                        // An exit is reported for every walked step, but an entry only when the
                        // step did not fail and a current step exists.
                        listener.Do(x => x.OnExitedStep(prev));

                        if (status != Walk.WalkStatus.Failure && walk.Current != null)
                            listener.Do(x => x.OnEnteredStep(walk.Current, walk.CurrentTrinkets));
                    }

                    // Any status other than Arrived, including Failure, ends here after reporting
                    // the backtrack, leaving this.state untouched.
                    if (walk.Status != Walk.WalkStatus.Arrived)
                    {
                        listener.Do(x => x.OnBacktrack(walk.Trail));

                        measurement.LogContextDebug("End with failure");
                        return walk.Failure;
                    }
                    else
                    {
                        // The walk's arrival state becomes the execution's state before the end
                        // check below reads it.
                        this.state = walk.ArrivalState;

                        if (this.State.IsEnd())
                        {
                            // The parent context is told the child finished; reversibility is the
                            // negation of HasIrreversibleFullTrail.
                            this.context.ParentContext.Do(p => p.RaiseChildExecutionFinshed(this.context.ExecutionIdentity, this.State.AsEnd().ResultOrNull, !this.State.HasIrreversibleFullTrail));

                            // If this walk passed a handover step, the reported origin is the last
                            // handover in the full trail other than that one; otherwise it is the
                            // last handover in the full trail.
                            var newHandoverStepOrNull = walk.Trail.OfType<HandoverStepInstance>().FirstOrDefault();
                            var fromHandoverStepOrNull = newHandoverStepOrNull == null ? walk.FullTrail.OfType<HandoverStepInstance>().LastOrDefault() : walk.FullTrail.OfType<HandoverStepInstance>().LastOrDefault(s => s.Identity != newHandoverStepOrNull.Identity);

                            listener.Do(x => x.OnFinished(this.State.AsEnd().ResultOrNull, this.State.AsEnd().NextWorkflowOrNull, fromHandoverStepOrNull));

                            // Only top-level executions not running offline register their end,
                            // sending public simple trinkets as name and string pairs.
                            if (!(context.IsSubworkflow || offline))
                            {
                                context.EventReceiver.RegisterEndWorkflow(
                                    context.ExecutionIdentity,
                                    this.WorkflowIdentity,
                                    this.EntryPointInstance.Timestamp,
                                    context.UserIdentity.Login,
                                    this.ResolvePublicProperties(walk.CurrentTrinkets).ToNamedTrinkets().Where(t => t.Trinket is SimpleTrinket).Select(p => new KeyValuePair<string, string>(p.Name, p.Trinket.ToString())),
                                    context.ProcessIdentity);
                            }

                            measurement.LogContextDebug("End with false");
                            return false;
                        }
                        else
                        {
                            measurement.LogContextDebug("End with true");
                            return true;
                        }
                    }
                });
        }

        /// <summary>
        /// Same as MoveForward with a null listener.
        /// </summary>
        public ResultOrFailure<bool, WorkflowFailure> MoveForward()
        {
            return this.MoveForward(null);
        }

        //zpětný chod - kontroluje, je-li možný zpětný chod do předchozího výkonu
        public bool CanMoveBackTo(UserStepInstance stepInstance)
        {
            // An irreversible trail blocks any move back, so the search starts with null. Example:
            // if the previous states are user U2, then user U1, then a hold, U2 and U1 are
            // reachable but nothing before the hold is.
            var state = this.State.HasIrreversibleTrail ? null : this.State.PreviousState;

            //Musí platit, že prochod stavy od minulosti až k přítomnosti a v momentě, kdy state je userTask a zároveň je totožný s předaným argumentem
            while (state != null)
            {
                if (state.IsUser())
                {
                    if (state.AsUser().UserStepInstance == stepInstance)
                        return true;
                }
                else
                    return false;

                state = state.HasIrreversibleTrail ? null : state.PreviousState;
            }

            return false;
        }

        /**
         * Vrací nejstarší, ale ještě vykonatelný výkon uživatelského kroku -> vrací null, pokud takový krok (sérii kroků) není
         */
        public UserStepInstance OldestReachableUserStepOrNull()
        {
            // Reverses the trail's user steps, drops the first in that order, keeps steps while
            // CanMoveBackTo holds and returns the last one kept; the first step that fails the
            // check ends the search.
            return this.Trail.OfType<UserStepInstance>().Reverse().Skip(1).TakeWhile(u => CanMoveBackTo(u)).LastOrDefault();
        }
        //kontroluje, je-li na based predané instanci možný zpětný chod
        public IEnumerable<WorkflowStepInstance> MoveBack(UserStepInstance stepInstance)
        {
            // The check guarantees every state between here and the target is a user state, so the
            // AsUser casts below succeed.
            if (!this.CanMoveBackTo(stepInstance))
                throw new ProgrammerSanityException("Cannot move back to that step.");

            // Collects the undone steps, starting with the current state's trail and then each
            // skipped state's trail, and returns them in that order.
            var moveBackSteps = this.State.Trail.ToList();
            var state = this.State.PreviousState.AsUser();

            while (state.UserStepInstance != stepInstance)
            {
                moveBackSteps.AddRange(state.Trail);
                state = state.PreviousState.AsUser();
            }

            //RestingState is exhausted and can’t be resumed. We could _copy_ this… remains to be seen what use that would be.
            this.state = state;

           return moveBackSteps;
      
        }

        /// <summary>
        /// Writes this execution under the context's state key, which calls Pack with a packing
        /// context made by the execution context.
        /// </summary>
        public void Save()
        {
            var key = context.ExecutionStateStorage.StateEntryKey;
            context.ExecutionStateStorage.StateStorage.WritePackedEntry(key, this.context.CreatePackingContext(), this);
        }

        /// <summary>
        /// Counterpart of Save: unpacks the execution stored under the context's state key, which
        /// runs the packing constructor.
        /// </summary>
        public static UserWorkflowExecution Read(IExecutionContext context)
        {
            var key = context.ExecutionStateStorage.StateEntryKey;
            return context.ExecutionStateStorage.StateStorage.ReadPackedEntry<UserWorkflowExecution>(key, context);
        }

		#region IPackingContainer Members

        /// <summary>
        /// Expects the execution context on top of the packing context; a missing parallel stack
        /// becomes an empty one, and the workflow is supplied by its packed version.
        /// </summary>
        public UserWorkflowExecution(PackedUserWorkflowExecution packed, PackingContext packingContext)
            : base(packed.Identity)
        {
            this.context = packingContext.Peek<IExecutionContext>();

            this.parallelExecutions = packingContext.Unpack<ParallelExecutionStack>(packed.ParallelExecutionStack) ?? new ParallelExecutionStack();

            this.workflow = this.context.WorkflowSupplier.SupplyWorkflow(packed.WorkflowVersion);

            context.ChildExecutionFinished += Context_ChildExecutionFinished;

            // The state storage is pushed before the state is read so nested unpacking can use it.
            packingContext.Push<IPersistentStorage>(context.ExecutionStateStorage.StateStorage);
            this.state = Storable<RestingState>.Get<Workflow>(packed.StateIdentifier, this.context.ExecutionStateStorage.StateStorage, packingContext, this.workflow);

            // Stack order puts the last packed dictionary on top, so each pop fills the last push
            // step whose saved trinkets are still null.
            if (packed.WorkflowTrinketStack != null)
            {
                var trinketStack = new Stack<TrinketDictionary>(packingContext.UnpackMany<TrinketDictionary>(packed.WorkflowTrinketStack));
                while (trinketStack.Any())
                    this.Trail.OfType<PushStepInstance>().Last(s => s.SavedTrinkets == null).SetSavedTrinkets(trinketStack.Pop());
            }
        }

        /// <summary>
        /// Pushes the state storage so the resting state is stored there under this execution's
        /// identity, and only the returned identifier is kept in the packed record.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            packingContext.Push<IPersistentStorage>(context.ExecutionStateStorage.StateStorage);

            return new PackedUserWorkflowExecution()
            {
                Identity = this.Identity,
                WorkflowVersion = this.WorkflowVersion,
                StateIdentifier = this.state.Store(this.Identity, context.ExecutionStateStorage.StateStorage, packingContext),
                ParallelExecutionStack = packingContext.Pack(this.parallelExecutions)
            };
        }

        #endregion
    }
}
