/*
 * Moves one execution track forward from a starting step instance, one transition per Next call,
 * until it reaches a step where it must rest or it fails. Each created step instance is appended
 * to the trail. Trinket changes go into a WalkTrinketSpace that layers written values over the
 * initial trinkets without altering them. Status starts as Walking, the first enum value, and
 * callers keep calling Next while it stays Walking. Once it becomes Arrived or Failure,
 * ArrivalState or Failure holds the outcome, further calls throw, and parallel tracks and join
 * waits are handed to the neighborhood passed into Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Diagnostic.Contexts;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class Walk
    {
        /// <summary>
        /// Resting state the walk resumed from, or null when it starts without one; its trail and
        /// ancestor count feed FullTrail and the consolidation rule at user steps.
        /// </summary>
        readonly RestingState fromStateOrNull;
        readonly WorkflowStepInstance fromStepInstance;
        WalkTrinketSpace trinkets;
        readonly IExecutionContext context;
		readonly Guid executionIdentifier;

        private readonly List<WorkflowStepInstance> trail = new List<WorkflowStepInstance>();

        public RestingState ArrivalState { get; private set; }
        public WorkflowFailure Failure { get; private set; }
        public WalkStatus Status { get; private set; }

        //Properties
        public WorkflowStepInstance Current
        {
            get
            {
                // Before the first successful step this is the starting instance.
                return trail.LastOrDefault() ?? fromStepInstance;
            }
        }

        public bool CanReturn
        {
            get
            {
                // True for an empty trail; a single irreversible step instance makes it false.
                return trail.All(t => t.IsReversible);
            }
        }

        internal ITrinketSpace CurrentTrinkets
        {
            get
            {
                return trinkets;
            }
            set
            {
                // The as cast leaves the field null when the assigned space is not a
                // WalkTrinketSpace.
                this.trinkets = value as WalkTrinketSpace;
            }
        }

        internal IEnumerable<WorkflowStepInstance> Trail
        {
            get
            {
                return this.trail;
            }
        }
        internal IEnumerable<WorkflowStepInstance> FullTrail
        {
            get
            {
                // Prior history comes first, then this walk's steps; with a prior state the result
                // is a copied list, without one it is the live trail.
                if (fromStateOrNull != null)
                    return fromStateOrNull.FullTrail.Concat(Trail).ToList();
                else
                    return Trail;
            }
        }

        /// <summary>
        /// Above this many ancestors, a user-step arrival that cannot be returned from is
        /// consolidated into a standalone resting state; e.g. 21 ancestors with an irreversible
        /// step consolidates, while 20 keeps the chain.
        /// </summary>
        internal const int MAX_ANCESTOR_COUNT = 20;


        // Constructors
        internal Walk(Guid executionIdentifier, ITrinketSpace initialTrinkets, WorkflowStepInstance fromStepInstance, IExecutionContext context, RestingState fromStateOrNull)
        {
            if (initialTrinkets == null)
                throw new ArgumentNullException("initialTrinkets");
            if (fromStepInstance == null)
                throw new ArgumentNullException("fromStepInstance");
            if (context == null)
                throw new ArgumentNullException("context");

            this.trinkets = new WalkTrinketSpace(initialTrinkets);
            this.fromStepInstance = fromStepInstance;
            this.fromStateOrNull = fromStateOrNull;
            this.context = context;
			this.executionIdentifier = executionIdentifier;
        }


        public void Add(ITrinketSpace trinkets)
        {
            this.trinkets.AddAll(trinkets);
        }

        private ITrinketSpace CreateTrinketSpace(WorkflowStep step)
        {
            return Execution.CreateTrinketSpaceForStep(trinkets, context, step);
        }

        /// <summary>
        /// Secondary tables are made primary before the trinkets are handed on. With consolidate
        /// the whole layered space is returned, otherwise only the values written during this walk.
        /// </summary>
        private ITrinketSpace GetTrinketsForNewRestingState(bool consolidate)
        {
            trinkets.EnsureAllTrinketsArePrimary(context.TableFactory);
            if (consolidate)
                return trinkets;
            else
                return trinkets.Delta;
        }

        public WalkStatus Next(IExecutionNeighborhood neighborhood, ElbeRix.Framework.Diagnostic.TimeMeasurement measurement)
        {
            var diagContext = new WalkNextContext { Status = Status.ToString(), CurrentStepType = Current.Step.GetType().Name };

            using (var nextMeasurement = measurement.Spawn("WALK_NEXT", diagContext))
            {
                nextMeasurement.LogContextDebug("Start");
                if (Status != WalkStatus.Walking)
                {
                    nextMeasurement.LogContextError("The Walk has already completed.");
                    throw new InvalidOperationException("The Walk has already completed.");
                }

                var lastStepInstance = trail.Any() ? trail.Last() : fromStepInstance;

                // Asks the last instance for its transition, giving it a trinket space built for
                // its step and the full trail.
                var transitionWfTransitionWorkflowFailure = lastStepInstance.Next(CreateTrinketSpace(lastStepInstance.Step), context, neighborhood, FullTrail, nextMeasurement);
                if (transitionWfTransitionWorkflowFailure.IsFailure) // Transition not possible, Walk arrived at failure
                {
                    Status = WalkStatus.Failure;
                    Failure = transitionWfTransitionWorkflowFailure.Failure;
                    // Records the failing step's designer label when it has one.
                    Failure.TechnicalInfo = string.IsNullOrEmpty(lastStepInstance.Step.DesignerLabel) ? null : string.Format("Step name: '{0}'", lastStepInstance.Step.DesignerLabel);
                    diagContext.Status = Status.ToString();
                    nextMeasurement.LogContextDebug("Return with failure");
                    return Status;
                }

                // Next transition was possible
                if (transitionWfTransitionWorkflowFailure.Transition.NewTracks.Any())
                {
                    // New tracks receive the current trinkets, so secondary tables are promoted
                    // first.
                    trinkets.EnsureAllTrinketsArePrimary(context.TableFactory);
                    foreach (WorkflowTrackStart step in transitionWfTransitionWorkflowFailure.Transition.NewTracks)
                    {
                        neighborhood.CreateNewTrack(step.Trail, trinkets, step.ExecutionIdentity);
                    }
                }
                // A null transition ends the workflow with no result and no following workflow
                // transition; tracks started above are still created.
                if (transitionWfTransitionWorkflowFailure.Transition.IsNullTransition) // This is a null transition
                {
                    Status = WalkStatus.Arrived;
                    ArrivalState = new EndOfWorkflowRestingState(executionIdentifier, GetTrinketsForNewRestingState(false), trail, fromStateOrNull, null, null);
                    diagContext.Status = Status.ToString();
                    nextMeasurement.LogContextDebug("Return with null transition");
                    return Status;
                }

                // Continue to Next Step
                var nextStep = transitionWfTransitionWorkflowFailure.Transition.Destination;
                // Transition trinkets are written before the next step's instance is created, so
                // its trinket space already sees them.
                if (transitionWfTransitionWorkflowFailure.Transition.NewTrinkets != null)
                    trinkets.AddAllFromDictionary(transitionWfTransitionWorkflowFailure.Transition.NewTrinkets);
                WorkflowStepInstance nextStepInstance = null;

                // A step that cannot be instantiated is treated as a design failure and is never
                // added to the trail.
                try
                {
                    nextStepInstance = nextStep.CreateInstance(CreateTrinketSpace(nextStep), context);
                }
                catch (Exception ex)
                {
                    Status = WalkStatus.Failure;
                    Failure = new WorkflowDesignFailure(ex.Message, nextStep);
                    Failure.TechnicalInfo = string.IsNullOrEmpty(nextStep.DesignerLabel) ? null : string.Format("Step name: '{0}'", nextStep.DesignerLabel);
                    diagContext.Status = Status.ToString();
                    nextMeasurement.LogContextDebug("Return with failure");
                    return Status;
                }
                trail.Add(nextStepInstance);

                if (nextStepInstance.IsUser())
                {
                    Status = WalkStatus.Arrived;
                    int nrAncestors = fromStateOrNull.Return(s => s.NumberOfAncestors, 0);

                    // Consolidation stores the full trinkets and full trail with no parent state,
                    // cutting the ancestor chain. Otherwise the new state keeps only the delta and
                    // this walk's trail and links to the prior state.
                    if (nrAncestors > Walk.MAX_ANCESTOR_COUNT && !CanReturn)
                    {
                        ArrivalState = new UserStepRestingState(executionIdentifier, GetTrinketsForNewRestingState(true), FullTrail, null);
                    }
                    else
                    {
                        ArrivalState = new UserStepRestingState(executionIdentifier, GetTrinketsForNewRestingState(false), trail, fromStateOrNull);
                    }

                }
                else if (nextStepInstance.IsEnd())
                {
                    Status = WalkStatus.Arrived;
                    ArrivalState = new EndOfWorkflowRestingState(executionIdentifier, GetTrinketsForNewRestingState(false), trail, fromStateOrNull, ((EndStepInstance)nextStepInstance).Result, nextStepInstance.AsEnd().GetNextWorkflowTransitionOrNull());
                }
                else if (nextStepInstance.IsJoin())
                {
                    ITrinketSpace joinTrinkets;
                    // When every other track has finished, their trinkets are merged in and Status
                    // stays Walking, so the next call continues past the join; otherwise this
                    // track holds.
                    if (neighborhood.IsEverybodyElseFinished(out joinTrinkets))
                    {
                        trinkets.AddAll(joinTrinkets);
                    }
                    else
                    {
                        Status = WalkStatus.Arrived;
                        ArrivalState = new HoldRestingState(executionIdentifier, GetTrinketsForNewRestingState(false), trail, fromStateOrNull);
                    }
                }
                
                // Any other step kind leaves Status at Walking, ready for another Next call.
                diagContext.Status = Status.ToString();
                diagContext.CurrentStepType = Current.Step.GetType().Name;
                nextMeasurement.LogContextDebug("Return with new status");
                return Status;
            }
        }



        public enum WalkStatus
        {
            Walking, Arrived, Failure
        }
        
    }

    /// <summary>
    /// Read overlay: lookups check values written during the walk first, then the initial space,
    /// which is never written to. Delta exposes just the written values.
    /// </summary>
    internal class WalkTrinketSpace : IMutableTrinketSpace
    {
        private readonly ITrinketSpace initialTrinkets;
        private readonly TrinketDictionary delta = new TrinketDictionary();

        public WalkTrinketSpace(ITrinketSpace initialTrinkets)
        {
            this.initialTrinkets = initialTrinkets;
        }

        public void AddAllFromDictionary(System.Collections.Generic.IDictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket> trinkets)
        {
            foreach (var name in trinkets.Keys) Write(name, trinkets[name]);
        }


        public void AddAll(ITrinketSpace trinkets)
        {
            foreach (var name in trinkets.Names) Write(name, trinkets.Read(name));
        }

        public bool Contains(string name)
        {
            return delta.ContainsKey(name) || initialTrinkets.Contains(name);
        }

        public IEnumerable<string> Names
        {
            get
            {
                // Written names come first, and Distinct removes names present in both layers.
                return delta.Keys.Concat(initialTrinkets.Names).Distinct();
            }
        }

        public ElbeRix.Flow.Engine.Runtime.Data.Trinket Read(string name)
        {
            if (delta.ContainsKey(name))
            {
                return delta[name];
            }
            else
            {
                return initialTrinkets.Read(name);
            }
        }

        public void Write(string name, ElbeRix.Flow.Engine.Runtime.Data.Trinket trinket)
        {
            // Replacing a value written during this walk kills the old trinket; values shadowed in
            // the initial space are not killed.
            if (delta.ContainsKey(name))
            {
                var oldTrinket = delta[name];
                oldTrinket.Kill();
            }
            delta[name] = trinket;
        }

        public void EnsureAllTrinketsArePrimary(ITableTrinketFactory tableFactory)
        {
            // Names are copied to an array first because promoted tables are stored into delta
            // during the loop. Promotion writes delta directly, bypassing Write, so the secondary
            // trinket is not killed.
            foreach (var name in this.Names.ToArray())
            {
                var t = Read(name);
                if (t.IsTable() && t.AsTable().IsSecondary())
                    delta[name] = t.EnsurePrimary(tableFactory);
            }
        }

        public ITrinketSpace Delta
        {
            get { return delta; }
        }
    }
}
