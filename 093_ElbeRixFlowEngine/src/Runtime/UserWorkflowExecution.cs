/*
 * Runs one user-driven workflow: it holds the workflow definition, a storable resting state and a
 * stack of parallel execution levels, all bound to an execution context. An instance is built in
 * one of four ways: fresh from an entry point, picked up from a delivered execution, rebuilt from
 * a packed record, or read from JSON; every constructor subscribes to the context's child-finished
 * event. MoveForward walks from the current continuable state to the next resting state. It
 * reports steps and spawned executions to a listener, and on reaching an end it notifies the
 * parent context and the event receiver. MoveBack unwinds to an earlier user step, and Save and
 * Read persist the execution through the context's state storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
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
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class UserWorkflowExecution : Execution, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Not readonly because the pickup Create overwrites it after construction with the
        /// workflow of the pickup step.
        /// </summary>
        private Workflow workflow;
        /// <summary>
        /// Swapped wholesale by MoveForward on arrival and by MoveBack; on packing it is stored
        /// separately and only its identifier is kept.
        /// </summary>
        private Storable<RestingState> state;

        /// <summary>
        /// The initializer only applies to the entry-point constructor; the other constructors
        /// replace it with a delivered or restored stack.
        /// </summary>
        private readonly ParallelExecutionStack parallelExecutions = new ParallelExecutionStack();
        private readonly IExecutionContext context;


        /// <summary>
        /// An absent trinket space becomes an empty dictionary. When a parameterless start is
        /// allowed and start parameters exist, empty trinkets for those parameters are chained onto
        /// the given space and no completeness check runs. Otherwise every variable the entry point
        /// uses must already be in the space.
        /// </summary>
        public static async Task<UserWorkflowExecution> Create(UserEntryPoint entryPoint, ICanCreateExecutionContexts contextCreator, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId = default, ITrinketSpace trinketSpace = null)
        {
            if (trinketSpace is null)
            {
                trinketSpace = new TrinketDictionary();
            }

            var identity = contextCreator.CreateUniqueExecutionIdentity();
            var context = await contextCreator.CreateExecutionContext(entryPoint.Workflow.Version, identity, processIdentity, workflowSupplier, applicationPackageId, entryPoint.Workflow.PreventUserGoBack, entryPoint.Workflow.PreventUserToPause);
            var execution = new UserWorkflowExecution(entryPoint, context, identity);
            if (entryPoint.AllowParameterlessStart && !(entryPoint.StartParameters is null))
            {
                var chainSpace = trinketSpace;
                trinketSpace = new ChainedTrinketSpace(chainSpace, await entryPoint.StartParameters.ToEmptyTrinkets());
            }
            else
            {
                // Example: the entry point uses a, b and c and the space holds only b, so the list
                // is [a, c] and the exception reads "Missing variables a, c.".
                var missingNames = entryPoint.GetNamesOfUsedVariables().Where(name => !trinketSpace.Contains(name)).ToList();
                if (missingNames.Any())
                {
                    // Aggregate without a seed would throw on an empty list, but this runs only
                    // after Any() returned true.
                    throw new ProgrammerSanityException($"Missing variables {missingNames.Aggregate((sum, next) => $"{sum}, {next}")}.");
                }
            }

            // The initial state is built only after the trinket space is final, so it sees either
            // the chained parameters or the fully checked input.
            execution.state = await InitialRestingState.Create(execution.Identity, entryPoint, trinketSpace, execution.context);
            return execution;
        }

        private UserWorkflowExecution(UserEntryPoint entryPoint, IExecutionContext context, Guid executionIdentity) : base(executionIdentity)
        {
            if (entryPoint is null)
            {
                throw new ArgumentNullException(nameof(entryPoint));
            }

            workflow = entryPoint.Workflow;
            this.context = context;
            this.context.ChildExecutionFinished += Context_ChildExecutionFinished;
        }

        /// <summary>
        /// The application package id is taken from the supplier's shared header whose version
        /// matches the deliverable. It falls back to Guid.Empty when the supplier is null or no
        /// header matches.
        /// </summary>
        public static async Task<UserWorkflowExecution> Create(DeliverableWorkflowExecution deliverable, ICanCreateExecutionContexts contextCreator, IWorkflowSupplier workflowSupplier)
        {
            var context = await contextCreator.CreateExecutionContext(deliverable.WorkflowVersion, deliverable.ExecutionIdentity, deliverable.ProcessIdentity, workflowSupplier, workflowSupplier?.SharedWorkflowHeaders.FirstOrDefault(x => x.Version == deliverable.WorkflowVersion)?.ApplicationPackageID ?? Guid.Empty, deliverable.Workflow.PreventUserGoBack, deliverable.Workflow.PreventUserToPause);
            var execution = new UserWorkflowExecution(deliverable, context);
            // Lookups see the context's common trinkets chained with the trinkets carried by the
            // deliverable.
            ChainedTrinketSpace trinketSpace = new ChainedTrinketSpace(execution.context.CommonTrinkets, deliverable.Trinkets);
            var state = await PickupRestingState.Create(deliverable, execution.context, trinketSpace);
            // The workflow is taken from the pickup step instance, not from the deliverable, so
            // the execution follows the workflow the resumed step belongs to.
            execution.workflow = state.PickupStepInstance.Step.Workflow;
            execution.state = state;
            return execution;
        }

        /// <summary>
        /// Leaves workflow and state unset; the static Create fills both right after, so this
        /// constructor must not be used on its own.
        /// </summary>
        private UserWorkflowExecution(DeliverableWorkflowExecution deliverable, IExecutionContext executionContext) : base(deliverable.ExecutionIdentity)
        {
            Title = deliverable.Title;
            context = executionContext;
            // Adopts the parallel stack the spawning execution attached, so joins keep the same
            // grouping levels.
            parallelExecutions = deliverable.ParallelExecutionStack;
            this.context.ChildExecutionFinished += Context_ChildExecutionFinished;
        }

        /// <summary>
        /// Removes the handler that the constructors attached.
        /// </summary>
        ~UserWorkflowExecution()
        {
            context.ChildExecutionFinished -= Context_ChildExecutionFinished;
        }

        /// <summary>
        /// Acts only while resting in a user step. Each sub-task of every sub-task list item
        /// receives the finished child's identity, result and reversibility. Each sub-task decides
        /// whether it started that child, and the whole execution is then saved. Because the
        /// handler is async void, nothing can await it, and the catch stops failures from escaping
        /// it.
        /// </summary>
        private async void Context_ChildExecutionFinished(object sender, ChildExecutionFinishedEventArgs e)
        {
            if (State.IsUser())
            {
                try
                {
                    var subTasks = State.AsUser().UserStepInstance.InteractionItems
                        .OfType<SubTaskListItem>().SelectMany(i => i.SubTasks);
                    foreach (var subTask in subTasks)
                    {
                        await subTask.HandleChildExecutionFinishedIfStartedByMe(e.ExecutionIdentity, e.ResultOrNull, e.Reversible);
                    }

                    await this.Save();
                }
                catch
                {
                    // Ignore, normal Manod doesn't listen.
                }
            }
        }

        public IExecutionContext ExecutionContext => context;

        public ICanCreateExecutionContexts ChildContextCreator => context;

        /// <summary>
        /// Not continuable gives false. A user state requires acceptable output, a hold state
        /// requires CanContinue, and any other continuable state may move on.
        /// </summary>
        public bool CanMoveForward
        {
            get
            {
                if (!State.IsContinuable())
                {
                    return false;
                }

                if (State.IsUser())
                {
                    return State.AsUser().UserStepInstance.IsOutputAcceptable;
                }

                if (State.IsHold())
                {
                    return State.AsHold().CanContinue;
                }

                return true;
            }
        }

        public IEnumerable<string> WorkflowIcons => Workflow.GetWorkflowIconNames();

        public Guid WorkflowVersion => Workflow.Version;

        public Guid WorkflowIdentity => Workflow.Identity;

        public Workflow Workflow => workflow;
        public Guid? ProcessIdentity => context.ProcessIdentity;

        public SharedMultilanguageString Title { get; set; }

        /// <summary>
        /// Recomputed from the current state on every access, so it changes after MoveForward or
        /// MoveBack.
        /// </summary>
        public IReadOnlyList<WorkflowStepInstance> Trail => State.GetFullTrail();
        public RestingState State => state.Thing;
        /// <summary>
        /// Identity of the innermost parallel level.
        /// </summary>
        public Guid? CurrentExecutionGroupKey => parallelExecutions.CurrentLevelIdentity;

        public IEnumerable<Guid> AllParallellExecutions => parallelExecutions.CurrentLevelExecution;

        /// <summary>
        /// The first entry point instance in the trail; its timestamp is sent as the start time
        /// when the end is registered.
        /// </summary>
        private EntryPointInstance EntryPointInstance => Trail.OfType<EntryPointInstance>().FirstOrDefault();

        public Guid ApplicationPackageId { get; set; }

        /// <summary>
        /// Returns true when the walk stops at a non-end resting state and false when the execution
        /// has ended. A failed walk returns its WorkflowFailure and leaves the state unchanged.
        /// </summary>
        public async Task<ResultOrFailure<bool, WorkflowFailure>> MoveForward(IUserWorkflowExecutionListener listener, IWalkLogger logger = null)
        {
            var context = new ExecutionMoveForwardContext
            {
                Identity = this.Identity,
                Title = this.Title.GetDefaultValueOrNull(),
                StateType = this.State.GetType().Name,
            };
            // Captured before walking, from the last step's lane; offline runs skip end
            // registration with the event receiver.
            bool offline = this.State.LastStep().Lane.CanRunOffline && this.context.IsOfflineCapable;
            return await RootTimeMeasurement.MeasureAsync<ResultOrFailure<bool, WorkflowFailure>>("MOVE_FORWARD", context, async measurement =>
            {
                measurement.LogContextDebug("Start");
                // When CanMoveForward is false, one of these branches must apply, because a
                // continuable state that is neither user nor hold always allows moving on. An
                // exception is therefore always thrown here.
                if (!CanMoveForward)
                {
                    if (!State.IsContinuable())
                    {
                        measurement.LogContextError("Workflow is in state, which does not allow to move forward. ");
                        throw new InvalidOperationException("Workflow is in state, which does not allow to move forward. ");
                    }
                    if (State.IsUser())
                    {
                        measurement.LogContextError("Incorrect input in User Step. ");
                        throw new InvalidOperationException("Incorrect input in User Step. ");
                    }
                    else if (State.IsHold())
                    {
                        measurement.LogContextError("Workflow is on hold and cannot move forward. ");
                        throw new InvalidOperationException("Workflow is on hold and cannot move forward. ");
                    }
                }

                // The cast relies on the continuability check above.
                var newerState = (IAmContinuable)State;

                var newParallelExecutionForwarder = new SpawnedExecutionForwarder(Identity, this.context.ParallelTrackDispatcher, this.context.ProcessIdentity, this.CurrentExecutionGroupKey);
                var backtrackableWalk = await newerState.WalkToNextRestingState(this.context, newParallelExecutionForwarder);
                while (backtrackableWalk.Status == Walk.WalkStatus.Walking)
                {
                    WorkflowStepInstance step = backtrackableWalk.Current;
                    // A new forwarder per step keeps the spawned executions attributed to the step
                    // that produced them.
                    var newestParallelExecutionForwarder = new SpawnedExecutionForwarder(Identity, this.context.ParallelTrackDispatcher, this.context.ProcessIdentity, this.CurrentExecutionGroupKey);
                    var status = await backtrackableWalk.NextAsync(newestParallelExecutionForwarder, CreationType.New, measurement, logger);

                    if (newestParallelExecutionForwarder.HasSpawnedExecutions())
                    {
                        // Only spawned executions whose handover might join form a new level.
                        // Example: the step spawns A and B, both may join, and the stack is empty,
                        // so the level pushed is [this, A, B]. If a level already exists, the
                        // level is just [A, B].
                        if (!newestParallelExecutionForwarder.IsSingleContinuation)
                        {
                            var executionIdentities = newestParallelExecutionForwarder.SpawnedExecutions.Where(e => e.HandoverStepInstance.HandoverStep.MightJoin()).Select(e => e.ExecutionIdentity).ToList();
                            if (executionIdentities.Any())
                            {
                                if (!this.parallelExecutions.Any)
                                {
                                    executionIdentities = Monads.Yield(this.Identity).Union(executionIdentities).ToList();
                                }

                                this.parallelExecutions.PushLevel(executionIdentities);
                            }
                        }

                        // Public properties are resolved before the trinkets are handed on. Each
                        // deliverable carries the parallel stack after any push above.
                        var updatedTrinkets = await ResolvePublicProperties(backtrackableWalk.CurrentTrinkets);

                        if (listener != null)
                        {
                            foreach (SpawnedExecution spawned in newestParallelExecutionForwarder.SpawnedExecutions)
                            {
                                await listener.OnSpawned(spawned.ToDeliverable(this.parallelExecutions, updatedTrinkets), false);
                            }
                        }
                    }

                    // The exit is reported for every walked step; the entry is reported only when
                    // the walk did not fail and a next step exists.
                    listener?.OnExitedStep(step);
                    if (status != Walk.WalkStatus.Failure && backtrackableWalk.Current != null)
                    {
                        listener?.OnEnteredStep(backtrackableWalk.Current, backtrackableWalk.CurrentTrinkets);
                    }
                }

                // Any outcome other than Arrived is treated as a failure. The listener gets the
                // trail for backtracking and this.state keeps the previous resting state.
                if (backtrackableWalk.Status != Walk.WalkStatus.Arrived)
                {
                    listener?.OnBacktrack(backtrackableWalk.Trail);
                    measurement.LogContextDebug("End with failure");
                    return backtrackableWalk.Failure;
                }

                this.state = backtrackableWalk.ArrivalState;
                if (this.State.IsEnd())
                {
                    // The parent context, if any, is told this child finished. It is reversible
                    // only when the full trail, ignoring user steps, holds nothing irreversible.
                    Monads.Do(this.context.ParentContext, p => p.RaiseChildExecutionFinshed(this.context.ExecutionIdentity, this.State.AsEnd().ResultOrNull, !this.State.HasIrreversibleFullTrailIgnoreUserSteps));
                    HandoverStepInstance newHandoverStepOrNull = backtrackableWalk.Trail.OfType<HandoverStepInstance>().FirstOrDefault();
                    // The origin handover is the last one in the full trail. If this walk itself
                    // passed a handover, that handover is excluded. Example: full trail handovers
                    // H1, H2 and the walk passed H2, so H1 is chosen.
                    HandoverStepInstance fromHandoverStepInstance = newHandoverStepOrNull == null ? backtrackableWalk.FullTrail.OfType<HandoverStepInstance>().LastOrDefault() : backtrackableWalk.FullTrail.OfType<HandoverStepInstance>().LastOrDefault(s => s.Identity != newHandoverStepOrNull.Identity);

                    if (listener != null)
                    {
                        await listener.OnFinished(this.State.AsEnd().ResultOrNull, this.State.AsEnd().NextWorkflowOrNull, fromHandoverStepInstance);
                    }

                    // End registration is only done for top-level executions running online, and
                    // only simple trinkets are sent, as name/string pairs.
                    if (!this.context.IsSubworkflow && !offline)
                    {
                        var updatedTrinkets = await ResolvePublicProperties(backtrackableWalk.CurrentTrinkets);
                        var eventReceiver = this.context.EventReceiver;
                        var workflowExecution = this.context.ExecutionIdentity;
                        var workflow = this.WorkflowIdentity;
                        var time = this.EntryPointInstance.Timestamp;
                        var user = this.context.UserIdentity.Login;
                        var publicTrinkets = await updatedTrinkets.ToNamedTrinkets();
                        await eventReceiver.RegisterEndWorkflow(workflowExecution, workflow, time, user, publicTrinkets.Where(t => t.Trinket is SimpleTrinket).Select(p => new KeyValuePair<string, string>(p.Name, p.Trinket.ToString())), this.context.ProcessIdentity);
                    }

                    measurement.LogContextDebug("End with false");
                    return false;
                }
                measurement.LogContextDebug("End with true");
                return true;
            });
        }

        public Task<ResultOrFailure<bool, WorkflowFailure>> MoveForward()
        {
            return MoveForward(null);
        }

        /// <summary>
        /// Walks back through previous states while the trail is reversible. Each state passed must
        /// be a user state, and the target must be the same instance by reference. Any non-user
        /// state or irreversible trail on the way gives false, as does a context that forbids going
        /// back.
        /// </summary>
        public bool CanMoveBackTo(UserStepInstance stepInstance)
        {
            if(context.PreventUserGoBack)
                return false;

            var state = State.HasIrreversibleTrail ? null : State.PreviousState;
            while (state != null)
            {
                if (state.IsUser())
                {
                    if (ReferenceEquals(state.AsUser().UserStepInstance, stepInstance))
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }

                state = state.HasIrreversibleTrail ? null : state.PreviousState;
            }

            return false;
        }

        public UserStepInstance OldestReachableUserStepOrNull()
        {
            // User steps are taken newest first, the current one is skipped, and older ones are
            // taken while reachable; the last taken is the oldest. Example: U1, U2, U3 with U3
            // current gives U2, U1. If both are reachable the result is U1; if U2 is not reachable
            // the result is null.
            return Trail.OfType<UserStepInstance>().Reverse().Skip(1).TakeWhile(s => CanMoveBackTo(s)).LastOrDefault();
        }

        public IReadOnlyCollection<WorkflowStepInstance> MoveBack(UserStepInstance stepInstance)
        {
            if (!CanMoveBackTo(stepInstance))
            {
                throw new ProgrammerSanityException("Cannot move back to that step.");
            }

            // The unwound steps start with the current state's trail. Each intermediate user
            // state's trail is then appended until the target is met.
            var unwoundTrail = State.Trail.ToList();
            // The AsUser conversions rely on CanMoveBackTo having seen only user states down to
            // the target.
            var state = State.PreviousState.AsUser();
            while (!ReferenceEquals(state.UserStepInstance, stepInstance))
            {
                unwoundTrail.AddRange(state.Trail);
                state = state.PreviousState.AsUser();
            }

            // The target step's souvenir is cleared before it becomes the current state again, and
            // the collected steps are returned to the caller.
            stepInstance.ResetSouvenir();
            this.state = state;
            return unwoundTrail;
        }

        /// <summary>
        /// Writes this execution through Pack under the context's state entry key; Read loads the
        /// same key.
        /// </summary>
        public async Task Save()
        {
            var stateEntryName = context.ExecutionStateStorage.StateEntryKey;
            await context.ExecutionStateStorage.StateStorage.WritePackedEntry(stateEntryName, context.CreatePackingContext(), this);
        }

        public static ValueTask<UserWorkflowExecution> Read(IExecutionContext context)
        {
            var entryName = context.ExecutionStateStorage.StateEntryKey;
            return context.ExecutionStateStorage.StateStorage.ReadPackedEntry<UserWorkflowExecution>(entryName, context);
        }

        private Task<ITrinketSpace> ResolvePublicProperties(ITrinketSpace trinkets)
        {
            return Workflow.ResolvePublicProperties(trinkets);
        }

        /// <summary>
        /// Expects an IExecutionContext on top of the packing context. It blocks on the async loads
        /// of the workflow and then of the state, with the state storage pushed first so the state
        /// can resolve its parts.
        /// </summary>
        public UserWorkflowExecution(PackedUserWorkflowExecution packed, PackingContext packingContext) : base(packed.Identity)
        {
            context = packingContext.Peek<IExecutionContext>();
            // An absent stack in the packed record becomes an empty stack.
            parallelExecutions = packed.ParallelExecutionStack.Unpack<ParallelExecutionStack>(packingContext) ?? new ParallelExecutionStack();
            workflow = BlockableTask.Run(async () => await context.WorkflowSupplier.SupplyWorkflowAsync(packed.WorkflowVersion)).GetAwaiter().GetResult();
            context.ChildExecutionFinished += Context_ChildExecutionFinished;
            packingContext.Push(context.ExecutionStateStorage.StateStorage);
            state = BlockableTask.Run(async () => await Storable<RestingState>.Get(packed.StateIdentifier, context.ExecutionStateStorage.StateStorage, packingContext, workflow)).GetAwaiter().GetResult();
            if (!(packed.WorkflowTrinketStack is null))
            {
                // new Stack pushes the unpacked dictionaries in order, so Pop returns them last
                // first. Example: [D1, D2] with push steps P1, P2 lacking trinkets gives D2 to P2,
                // then D1 to P1. More dictionaries than such push steps makes Last throw.
                Stack<TrinketDictionary> restoredSavedTrinkets = new Stack<TrinketDictionary>(packed.WorkflowTrinketStack.UnpackMany<TrinketDictionary>(packingContext));
                while (restoredSavedTrinkets.Any())
                {
                    Trail.OfType<PushStepInstance>().Last(s => s.SavedTrinkets is null).SetSavedTrinkets(restoredSavedTrinkets.Pop());
                }
            }
        }

        /// <summary>
        /// Stores the state first, blocking until done, and keeps only its identifier next to the
        /// identity, workflow version and packed parallel stack.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            packingContext.Push(context.ExecutionStateStorage.StateStorage);
            return new PackedUserWorkflowExecution
            {
                Identity = Identity,
                WorkflowVersion = WorkflowVersion,
                StateIdentifier = BlockableTask.Run(async () => await state.Store(this.Identity, this.context.ExecutionStateStorage.StateStorage, packingContext)).GetAwaiter().GetResult(),
                ParallelExecutionStack = Packer.Pack(parallelExecutions, packingContext),
            };
        }

        /// <summary>
        /// Uses the short property names i, w, s and p, with version tag 1 after the identity. The
        /// static JSON Create reads them back in this same order.
        /// </summary>
        internal async ValueTask WriteToJson(IJsonWriter writer, PackingContext context)
        {
            context.Push(this.context.ExecutionStateStorage.StateStorage);
            writer.WriteGuidProperty("i", Identity);
            writer.WriteVersionTag(1);
            writer.WriteGuidProperty("w", WorkflowVersion);
            writer.WriteGuidProperty("s", await state.Store(Identity, this.context.ExecutionStateStorage.StateStorage, context));
            await writer.WriteKnownObjectAsync("p", parallelExecutions, context);
        }

        /// <summary>
        /// Mirrors WriteToJson: it asserts version tag 1, loads the workflow by version, pushes the
        /// state storage before loading the state, and replaces a missing stack with an empty one.
        /// </summary>
        public static async ValueTask<ITypeConvertable> Create(IJsonReader reader, PackingContext packingContext)
        {
            Guid identity = reader.ReadGuidProperty("i");
            reader.AssertVersionTag(1);
            IExecutionContext context = packingContext.Peek<IExecutionContext>();
            Workflow workflow = await context.WorkflowSupplier.SupplyWorkflowAsync(reader.ReadGuidProperty("w"));
            packingContext.Push(context.ExecutionStateStorage.StateStorage);
            Storable<RestingState> state = await Storable<RestingState>.Get(reader.ReadGuidProperty("s"), context.ExecutionStateStorage.StateStorage, packingContext, workflow);
            ParallelExecutionStack stack = await reader.ReadKnownObject<ParallelExecutionStack>("p", packingContext) ?? new ParallelExecutionStack();
            return new UserWorkflowExecution(identity, context, workflow, state, stack);
        }

        private UserWorkflowExecution(Guid identity, IExecutionContext context, Workflow workflow, Storable<RestingState> state, ParallelExecutionStack stack) : base(identity)
        {
            this.context = context;
            this.workflow = workflow;
            this.state = state;
            parallelExecutions = stack;
            this.context.ChildExecutionFinished += Context_ChildExecutionFinished;
        }
    }
}
