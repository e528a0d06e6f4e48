/*
 * Advances a workflow execution one step per NextAsync call, starting from a given step instance
 * and optionally from an earlier resting state. Each call asks the current instance for a
 * transition, starts any new tracks in the neighborhood, merges returned trinkets, creates the
 * destination instance with its data flows and appends it to the trail. The walk stops at a user
 * step, an end step, a join whose neighbors have not all finished, a null transition or a failure,
 * and then records a resting state built from the trail and trinket space. Beyond
 * MAX_ANCESTOR_COUNT ancestors, when going back is not possible, that state is consolidated: only
 * used trinkets and a reduced trail are kept, earlier resting states are removed and gathered
 * treasures are handed to the cleaner. The trail and trinket space are mutable state shared by all
 * these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Contexts;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class Walk
    {
        /// <summary>
        /// The resting state this walk resumes from, or null for a fresh start; it supplies the
        /// ancestor trail and ancestor count used for consolidation.
        /// </summary>
        private readonly RestingState fromStateOrNull;
        private readonly WorkflowStepInstance fromStepInstance;
        /// <summary>
        /// Not readonly because consolidation replaces the whole space with the reduced one, and
        /// CurrentTrinkets can also replace it.
        /// </summary>
        private WalkTrinketSpace trinkets;
        private readonly IExecutionContext context;
        private readonly Guid executionIdentifier;

        /// <summary>
        /// Holds only the instances created by this walk, in order; the starting instance is never
        /// added, so it is empty until the first successful step.
        /// </summary>
        private readonly List<WorkflowStepInstance> trail = new List<WorkflowStepInstance>();

        /// <summary>
        /// The check below uses strictly greater than, so a resting state with 21 ancestors can
        /// trigger consolidation while one with 20 cannot.
        /// </summary>
        public const int MAX_ANCESTOR_COUNT = 20;

        internal Walk(Guid executionIdentifier, ITrinketSpace initialTrinkets, WorkflowStepInstance fromStepInstance, IExecutionContext context, RestingState fromStateOrNull)
        {
            if (initialTrinkets == null) throw new ArgumentNullException(nameof(initialTrinkets));
            this.trinkets = new WalkTrinketSpace(initialTrinkets);
            this.fromStepInstance = fromStepInstance ?? throw new ArgumentNullException(nameof(fromStepInstance));
            this.fromStateOrNull = fromStateOrNull;
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.executionIdentifier = executionIdentifier;
        }

        public RestingState ArrivalState { get; private set; }
        public WorkflowFailure Failure { get; private set; }
        public WalkStatus Status { get; private set; }
        /// <summary>
        /// Before the first step the trail is empty and the starting instance counts as current.
        /// </summary>
        public WorkflowStepInstance Current => this.trail.Count > 0 ? this.trail[this.trail.Count - 1] : this.fromStepInstance;

        /// <summary>
        /// Only this walk's own trail is checked, so an empty trail allows returning unless the
        /// context forbids it.
        /// </summary>
        public bool CanReturn => !this.context.PreventUserGoBack && this.trail.All(t => t.IsReversible);

        internal ITrinketSpace CurrentTrinkets
        {
            get => this.trinkets;
            set => this.trinkets = value as WalkTrinketSpace;
        }

        internal IEnumerable<WorkflowStepInstance> Trail => this.trail;

        /// <summary>
        /// Ancestor trail first, then this walk's trail; without a resting state it is just this
        /// walk's trail.
        /// </summary>
        internal IEnumerable<WorkflowStepInstance> FullTrail => this.fromStateOrNull?.GetFullTrail().Concat(this.Trail) ?? this.Trail;

        public Task Add(ITrinketSpace space)
        {
            return this.trinkets.AddAll(space);
        }

        private ValueTask<ITrinketSpace> CreateTrinketSpace(WorkflowStep step)
        {
            return Execution.CreateTrinketSpaceForStep(this.trinkets, this.context, step);
        }

        /// <summary>
        /// Without consolidation every trinket is made primary and only the delta since the walk
        /// began is returned. With consolidation the finder picks the trinkets still used by the
        /// last trail entry and the full trail, only those are made primary, and the walk's space
        /// is replaced by them. The consolidate path calls Last, so it needs a non-empty trail; it
        /// is only reached after the new instance is appended.
        /// </summary>
        private async Task<ITrinketSpace> GetTrinketsForNewRestingState(bool consolidate)
        {
            if (!consolidate)
            {
                await this.trinkets.EnsureAllTrinketsArePrimary(this.context.TableFactory);
                return this.trinkets.Delta;
            }

            ITrinketSpace trinketsToKeep = this.context.UsedTrinketsFinder.Get(this.trinkets, this.trail.Last(), this.FullTrail);
            await this.trinkets.EnsureTrinketsArePrimary(this.context.TableFactory, trinketsToKeep.Names.ToHashSet());
            WalkTrinketSpace result = await WalkTrinketSpace.CreateFromSpace(trinketsToKeep);
            this.trinkets = result;
            return result;
        }

        public async Task<WalkStatus> NextAsync(IExecutionNeighborhood neighborhood, CreationType creationType, TimeMeasurement measurement,
            IWalkLogger logger, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            WalkNextContext walkContext = new WalkNextContext { Status = this.Status.ToString(), CurrentStepType = this.Current.Step.GetType().Name };
            using TimeMeasurement walkMeasurement = measurement.Spawn("WALK_NEXT", walkContext);

            walkMeasurement.LogContextDebug("Start");
            // A walk that has arrived or failed cannot be advanced again; callers must check
            // Status before calling.
            if (this.Status != WalkStatus.Walking)
            {
                walkMeasurement.LogContextError("The Walk has already completed.");
                throw new InvalidOperationException("The Walk has already completed.");
            }

            // Same choice as Current: the last created instance, or the starting one on the first
            // call.
            WorkflowStepInstance stepInstance = this.trail.Any() ? this.trail.Last() : this.fromStepInstance;

            WalkLogHandler nextLogger = WalkLogHandler.Create(logger);
            // The step gets a trinket space built for it from the walk's trinkets, plus the full
            // trail so it can see ancestor steps.
            WorkflowTransitionOrFailure result = await stepInstance.NextAsync(
                await CreateTrinketSpace(stepInstance.Step), this.context, neighborhood, this.FullTrail, creationType, walkMeasurement,
                cancellationToken);

            // The message is built in a lambda, so the label formatting runs only if the handler
            // actually logs.
            nextLogger.Log(() => result.IsSuccess
                ? "Moving forward from: [" + stepInstance.Step.GetType().Name + "] " + (stepInstance.Step.DesignerLabel?.Replace(Environment.NewLine, " ") ?? (stepInstance is EntryPointInstance ? "Start ring" : "Unknown"))
                : "Failed moving forward from: [" + stepInstance.Step.GetType().Name + "] " + (stepInstance.Step.DesignerLabel?.Replace(Environment.NewLine, " ") ?? (stepInstance is EntryPointInstance ? "Start ring" : "Unknown")));

            // A failed transition leaves the trail untouched; TechnicalInfo names the step that
            // failed to move on, or stays null when it has no designer label.
            if (result.IsFailure)
            {
                this.Status = WalkStatus.Failure;
                this.Failure = result.Failure;
                this.Failure.TechnicalInfo = string.IsNullOrEmpty(stepInstance.Step.DesignerLabel)
                    ? null
                    : $"Step name: '{stepInstance.Step.DesignerLabel}'";

                walkContext.Status = this.Status.ToString();
                walkMeasurement.LogContextDebug("Return with failure");
                return this.Status;
            }

            // Tables are made primary before any track is started, and every new track is then
            // created from the same trinket space.
            if (result.Transition.NewTracks.Any())
            {
                await WalkLog.RunWithLogContextAsync(() => this.trinkets.EnsureAllTrinketsArePrimary(this.context.TableFactory), null, () => "Persisting tables");
                foreach (WorkflowTrackStart track in result.Transition.NewTracks)
                {
                    await neighborhood.CreateNewTrack(track.Trail, this.trinkets, track.ExecutionIdentity, this.context.UsedTrinketsFinder);
                }
            }

            // A null transition ends the workflow without adding a step, so the end state has no
            // result and no next workflow transition.
            if (result.Transition.IsNullTransition)
            {
                this.Status = WalkStatus.Arrived;
                this.ArrivalState = new EndOfWorkflowRestingState(this.executionIdentifier, await GetTrinketsForNewRestingState(false), this.trail,
                    this.fromStateOrNull, null, null);
                walkContext.Status = this.Status.ToString();
                walkMeasurement.LogContextDebug("Return with null transition");
                return this.Status;
            }

            // ReSharper disable once PossibleNullReferenceException
            WorkflowStep destination = result.Transition.Destination;

            // Returned trinkets are merged except those whose names match an offline dataset of
            // the current step's lane.
            if (result.Transition.NewTrinkets != null)
            {
                this.trinkets.AddAllFromDictionary(result.Transition.NewTrinkets,
                    name => stepInstance.Step.Lane.OfflineDatasets.All(d => d.Name != name));
            }

            WorkflowStepInstance instance = null;
            try
            {
                // Entering a user step makes all tables primary before the instance is built.
                if (destination is UserStep)
                {
                    await WalkLog.RunWithLogContextAsync(() => this.trinkets.EnsureAllTrinketsArePrimary(this.context.TableFactory), logger, () => "Persisting tables");
                }

                ResultOrFailure<WorkflowStepInstance, WorkflowFailure> instanceOrFailure;
                (instanceOrFailure, ITrinketSpace newTables) = await destination.CreateInstanceWithDataFlows(await CreateTrinketSpace(destination),
                    this.context, creationType, logger);

                // Failure to build the instance is recorded against the step being left, not the
                // destination.
                if (instanceOrFailure.IsFailure)
                {
                    this.Status = WalkStatus.Failure;
                    this.Failure = instanceOrFailure.Failure;
                    this.Failure.TechnicalInfo = string.IsNullOrEmpty(stepInstance.Step.DesignerLabel)
                        ? null
                        : $"Step name: '{stepInstance.Step.DesignerLabel}'";

                    return this.Status;
                }

                instance = instanceOrFailure.Result;
                // Tables produced by the destination's data flows join the walk's space.
                await this.trinkets.AddAll(newTables);
            }
            catch (System.Exception ex)
            {
                // Any exception while building the destination becomes a design failure tied to
                // the destination, labelled with the destination's name.
                this.Status = WalkStatus.Failure;
                this.Failure = new WorkflowDesignFailure(ex.Message, destination);
                this.Failure.TechnicalInfo = string.IsNullOrEmpty(destination.DesignerLabel)
                    ? null
                    : $"Step name: '{destination.DesignerLabel}'";

                walkContext.Status = this.Status.ToString();
                walkMeasurement.LogContextDebug("Return with failure");
                return this.Status;
            }

            // The instance is appended before the status checks, so Current, CanReturn and the
            // trail used for resting states already include it.
            this.trail.Add(instance);
            if (instance.IsUser())
            {
                this.Status = WalkStatus.Arrived;
                // Example: resuming from a state with 25 ancestors into a user step where some
                // trail entry is not reversible consolidates; with 25 ancestors but a fully
                // reversible trail, the plain branch below runs.
                if ((this.fromStateOrNull?.NumberOfAncestors ?? 0) > MAX_ANCESTOR_COUNT && !this.CanReturn)
                {
                    // The consolidated trail comes from CreateNewTrail, and the trinkets are
                    // reduced to those still used.
                    this.ArrivalState = await WalkLog.RunWithLogContextAsync(async () =>
                    {
                        RestingState result = new UserStepRestingState(this.executionIdentifier, await GetTrinketsForNewRestingState(true),
                            CreateNewTrail(instance));
                        this.ArrivalState = result;
                        return result;
                    }, logger, () => "Consolidated workflow data, removed un-needed variables and steps.");

                    // After consolidation the new state no longer points at its ancestors, so each
                    // earlier resting state is offered for removal from state storage.
                    IEnumerable<Storable<RestingState>> trailOfRestingStates = this.fromStateOrNull?.GetTrailOfRestingStates()
                                                                               ?? Enumerable.Empty<Storable<RestingState>>();
                    foreach (Storable<RestingState> state in trailOfRestingStates)
                    {
                        await state.RemoveIfPossible(this.context.ExecutionStateStorage.StateStorage);
                    }

                    // Treasure cleaning is skipped while offline handovers are pending, when there
                    // was no earlier state, and for a subworkflow running inside a process.
                    if (!this.context.HasPendingOfflineHandovers() && this.fromStateOrNull != null && !this.IsSubworkflowInProcess())
                    {
                        IAsyncEnumerable<Treasure> trailTreasures = this.FetchTrailArrivalTreasures();
                        // Pinned instances are taken from the reversed consolidated trail, one per
                        // step identity.
                        IAsyncEnumerable<Treasure> allTreasures = FindAllTreasures(
                            this.ArrivalState.Trail.OfType<PinnedStepInstance>().Reverse().Distinct(p => p.Step.Identity),
                            cancellationToken);

                        // Both sequences are read fully into a list with duplicates removed before
                        // the cleaner gets them.
                        List<Treasure> cachedTreasures = await trailTreasures.Concat(allTreasures).Distinct().ToListAsync(cancellationToken);
                        await this.context.TreasureCleaner.Comb(this.context.ExecutionIdentity, this.context.ProcessIdentity, cachedTreasures);
                    }
                }
                else
                {
                    // Decision, script, assignment and assertion instances are dropped, and the
                    // new state links to the previous resting state instead of absorbing it.
                    this.ArrivalState = new UserStepRestingState(this.executionIdentifier, await GetTrinketsForNewRestingState(false),
                        this.trail.Where(this.ShouldKeepInTrail), this.fromStateOrNull);
                }
            }
            else if (instance.IsEnd())
            {
                // An end step carries its own result and, when it has one, the transition into a
                // following workflow.
                this.Status = WalkStatus.Arrived;
                this.ArrivalState = new EndOfWorkflowRestingState(this.executionIdentifier, await GetTrinketsForNewRestingState(false),
                    this.trail,
                    this.fromStateOrNull, ((EndStepInstance)instance).Result, instance.AsEnd().GetNextWorkflowTransitionOrNull());
            }
            else if (instance.IsJoin())
            {
                // When all other tracks have finished, their trinkets are merged and Status stays
                // Walking, so the next call continues past the join; otherwise the walk holds
                // here.
                ITrinketSpace neighborTrinkets = null;
                EverybodyFinishedState everybody = await neighborhood.IsEverybodyElseFinished();
                if (everybody.Completed)
                {
                    neighborTrinkets = everybody.Trinkets.Match(x => x, () => neighborTrinkets);
                    await this.trinkets.AddAll(neighborTrinkets);
                }
                else
                {
                    this.Status = WalkStatus.Arrived;
                    this.ArrivalState = new HoldRestingState(this.executionIdentifier, await GetTrinketsForNewRestingState(false), this.trail,
                        this.fromStateOrNull);
                }
            }

            // For any other step type Status is still Walking and the caller is expected to call
            // NextAsync again.
            walkContext.Status = this.Status.ToString();
            walkContext.CurrentStepType = this.Current.Step.GetType().Name;
            walkMeasurement.LogContextDebug("Return with new status");
            return this.Status;
        }

        private bool IsSubworkflowInProcess()
        {
            return this.context.IsSubworkflow && this.context.ProcessIdentity.HasValue;
        }

        /// <summary>
        /// Yields treasures found in the arrival state's trinkets first, then those in the saved
        /// trinkets of every push instance in the full trail.
        /// </summary>
        private async IAsyncEnumerable<Treasure> FetchTrailArrivalTreasures()
        {
            await using IAsyncEnumerator<Treasure> enumerator =
                this.ArrivalState.Trinkets.AsTrinketEnumerable().SelectMany(t => t.FindTreasures()).GetAsyncEnumerator();

            while (await enumerator.MoveNextAsync())
            {
                yield return enumerator.Current;
            }

            foreach (PushStepInstance savedTrinket in this.FullTrail.OfType<PushStepInstance>().Where(s => s.SavedTrinkets != null))
            {
                await using IAsyncEnumerator<Treasure> enum2 = savedTrinket.SavedTrinkets!.AsTrinketEnumerable().SelectMany(t => t.FindTreasures())
                    .GetAsyncEnumerator();

                while (await enum2.MoveNextAsync())
                {
                    yield return enum2.Current;
                }
            }
        }

        /// <summary>
        /// Used only for the non-consolidated user resting state.
        /// </summary>
        private bool ShouldKeepInTrail(WorkflowStepInstance instance)
        {
            return !instance.IsDecision() && !instance.IsScript() && !instance.IsAssignment() && !instance.IsAssertion();
        }

        /// <summary>
        /// Keeps from the full trail only push, pop, handover, entry point, end and pinned
        /// instances, with the new instance appended. For pinned steps only the last instance per
        /// step identity survives, so a pinned step visited twice keeps just its second visit.
        /// Instances that the analyzer reports as belonging to closed push steps are then removed.
        /// </summary>
        private IEnumerable<WorkflowStepInstance> CreateNewTrail(WorkflowStepInstance instance)
        {
            IEnumerable<WorkflowStepInstance> grandparent = this.FullTrail.Where(x => x.IsPush() || x.IsPop() || x.IsHandover() || x.IsEntryPoint() || x.IsEnd() || x.IsPinned())
                                                                .And(instance);

            // Group Pinn steps by identity and keep the last instance of each PinnedStepInstance in the trail.
            HashSet<PinnedStepInstance> pinnedStepsToKeep = this.FullTrail.OfType<PinnedStepInstance>()
                                                                .GroupBy(p => p.Step.Identity)
                                                                .Select(g => g.Last())
                                                                .ToHashSet();

            // Remove all PinnedStepInstances that are not going to be kept in the trail.
            WorkflowStepInstance[] noPinnedSteps = pinnedStepsToKeep.Count == 0
                ? grandparent.ToArray()
                : grandparent.Where(step => step is not PinnedStepInstance pinned || pinnedStepsToKeep.Contains(pinned)).ToArray();

            // When the analyzer finds nothing to remove, the filtered array is returned as is.
            TrailAnalysisResult consolidateAnalysisResult = StepInstanceTrailAnalyzer.GetStepInstancesOfClosedPushSteps(noPinnedSteps, true);
            if (consolidateAnalysisResult.StepInstances.Count == 0)
            {
                return noPinnedSteps;
            }

            return noPinnedSteps.Where(step => !consolidateAnalysisResult.StepInstances.Contains(step)).ToArray();
        }

        /// <summary>
        /// Streams treasures in the order of the given pinned steps and their interaction items;
        /// the token is passed to each item's sequence and to the caller's enumeration.
        /// </summary>
        public static async IAsyncEnumerable<Treasure> FindAllTreasures(
            IEnumerable<PinnedStepInstance> pinnedSteps,
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            foreach (PinnedStepInstance pinnedStep in pinnedSteps)
            {
                foreach (InteractionItem item in pinnedStep.InteractionItems)
                {
                    await foreach (Treasure treasure in item.FindTreasures().WithCancellation(cancellationToken))
                    {
                        yield return treasure;
                    }
                }
            }
        }

        /// <summary>
        /// Walking until a stopping step is reached; Arrived sets ArrivalState; Failure sets
        /// Failure.
        /// </summary>
        public enum WalkStatus
        {
            Walking,
            Arrived,
            Failure
        }
    }
}
