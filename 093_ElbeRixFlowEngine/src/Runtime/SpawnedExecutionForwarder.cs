/*
 * Collects the executions that a handover spawns and answers whether the current execution simply
 * continues or has to wait for parallel tracks. CreateNewTrack takes a trail that ends in a
 * handover and trims the trinkets to those the handover uses. It resolves an optional user
 * override and, only if no user results, an optional role override, then records a
 * SpawnedExecution. Both overrides see the trimmed trinkets plus a previousSwimlaneUser value,
 * taken from the last pickup into the same swimlane or else from the user entry point.
 * IsEverybodyElseFinished asks the dispatcher to join tracks that share the group key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>
    /// Forwards the current execution to be processed by another pass and takes runtime decisions about a partially
    /// initialised, yet unpublished handover.
    /// </summary>
    public class SpawnedExecutionForwarder : IExecutionNeighborhood, IReadOnlyExecutionNeighborhood
    {
        private readonly System.Guid originalExecutionIdentity;
        /// <summary>
        /// Null means the execution is not part of a parallel group, and IsEverybodyElseFinished
        /// then reports finished right away.
        /// </summary>
        private readonly System.Guid? currentGroupKey;
        private readonly System.Guid? processIdentity;
        private readonly IParallelTrackDispatcher dispatcher;
        /// <summary>
        /// Appended only by CreateNewTrack, in call order, and never cleared here.
        /// </summary>
        private readonly List<SpawnedExecution> spawnedExecutions = new List<SpawnedExecution>();

        public SpawnedExecutionForwarder(System.Guid originalExecutionIdentity, IParallelTrackDispatcher dispatcher,
            System.Guid? processIdentity, System.Guid? currentGroupKey)
        {
            this.originalExecutionIdentity = originalExecutionIdentity;
            this.dispatcher = dispatcher;
            this.processIdentity = processIdentity;
            this.currentGroupKey = currentGroupKey;
        }

        /// <summary>
        /// Read-only list of spawned or re-forwarded executions. Filled during handover runtime.
        /// </summary>
        public IEnumerable<SpawnedExecution> SpawnedExecutions
        {
            get
            {
                return spawnedExecutions;
            }
        }

        /// <summary>
        /// All identities of handover steps about to be published on one or multiple concurrent execution tracks.
        /// </summary>
        public IEnumerable<System.Guid> SpawnedExecutionIdentities
        {
            get
            {
                return SpawnedExecutions.Select(e => e.ExecutionIdentity);
            }
        }

        /// <summary>
        /// Whether there is just be one successor to this item.
        /// </summary>
        public bool IsSingleContinuation
        {
            get
            {
                // Count is checked first so First() cannot fail, and the check is true only when
                // the single spawned execution reuses the original identity; one spawned execution
                // with a fresh Guid gives false.
                return spawnedExecutions.Count == 1 && SpawnedExecutionIdentities.First() == originalExecutionIdentity;
            }
        }

        /// <summary>
        /// Forwards the current execution to be continued by a new execution track that resumes work.
        /// </summary>
        public async Task CreateNewTrack(IEnumerable<WorkflowStepInstance> handoverTrail, ITrinketSpace trinkets, System.Guid executionId, UsedTrinketsFinder usedTrinketsFinder)
        {
            // Materialised because the trail is read several times below (First, Last, Reverse,
            // FindIndex).
            var trail = handoverTrail.ToArray();
            // Deferred Where over the array; SpawnedExecution stores this query, not a copy.
            var rinsedTrail = trail.Where(i => i.KeepWhenDelivering);
            var workflow = trail.First().Step.Workflow;

            var handover = trail.Last();
            // If the trail does not end in a handover, nothing is recorded and the call has no
            // effect.
            if (handover.IsHandover())
            {
                var handoverStep = handover.AsHandover();
                // Skip(1) drops the current handover, so this finds the nearest earlier handover;
                // with none, the previous identity stays null.
                var previousHandover = trail.Reverse().Skip(1).OfType<HandoverStepInstance>().FirstOrDefault();
                var previousHandoverIdentity = previousHandover?.Identity;
                var trimmedTrinkets = usedTrinketsFinder.Get(trinkets, handoverStep, trail);
                var overrideTrinketSpace = CreateOverrideTrinketSpace(
                    trimmedTrinkets, FindPreviousUserOrNull(trail));

                // Without a user override expression, peggedUser is null.
                string peggedUser = HasUserOverride(handoverStep) ?
                    await CalculateUserOverride(handoverStep, overrideTrinketSpace) : null;

                var roles = handoverStep.Roles;

                // An empty resolved user counts as no user; in that case the role override, if
                // any, replaces the step's own roles.
                if (string.IsNullOrEmpty(peggedUser) && HasRoleOverride(handoverStep))
                {
                    roles = await CalculateRoleOverride(handoverStep, overrideTrinketSpace);
                }

                // A null process identity is recorded as Guid.Empty.
                spawnedExecutions.Add(new SpawnedExecution(
                    handoverStep.Identity,
                    previousHandoverIdentity,
                    executionId,
                    processIdentity ?? System.Guid.Empty,
                    workflow.Version,
                    workflow.Identity,
                    await trimmedTrinkets.ToTrinketDictionary(),
                    rinsedTrail,
                    roles,
                    peggedUser));
            }
        }

        /// <summary>
        /// Whether items were added to the forwarder.
        /// </summary>
        public bool HasSpawnedExecutions()
        {
            return SpawnedExecutions.Any();
        }

        private ITrinketSpace CreateOverrideTrinketSpace(ITrinketSpace trinkets, string previousUserOrNull)
        {
            // Adds a previousSwimlaneUser string next to the trimmed trinkets; with no previous
            // user it is an empty string.
            return new ChainedTrinketSpace(
                new TrinketDictionary(
                    "previousSwimlaneUser", StringTrinket.Create(previousUserOrNull ?? "")),
                    trinkets);
        }

        private bool HasUserOverride(HandoverStepInstance handover)
        {
            return !TemplateString.IsNullOrEmpty(handover.HandoverStep.UserOverrideExpressionOrNull);
        }

        private bool HasRoleOverride(HandoverStepInstance handover)
        {
            return !TemplateString.IsNullOrEmpty(handover.HandoverStep.RoleOverrideExpressionOrNull);
        }

        private ValueTask<string> CalculateUserOverride(HandoverStepInstance handover, ITrinketSpace space)
        {
            return handover.HandoverStep.UserOverrideExpressionOrNull.ResolveToString(space);
        }

        private async Task<IEnumerable<string>> CalculateRoleOverride(HandoverStepInstance handover, ITrinketSpace space)
        {
            var result = await handover.HandoverStep.RoleOverrideExpressionOrNull.ResolveToTrinket(space);
            // For a table, each record's "path" field becomes one role; a field that is not a
            // StringTrinket makes Cast throw InvalidCastException.
            if (result.TryTakeAsTable(out var tableTrinket))
            {
                using var reader = await tableTrinket.GetReader();
                return await reader
                    .ToRecordTrinkets(result.AsTable().FieldNames)
                    .Select(r => r["path"])
                    .Cast<StringTrinket>()
                    .Select(t => t.Value)
                    .ToArrayAsync();
            }

            // A single simple value becomes exactly one role, using its native value's ToString.
            if (result.IsSimple())
            {
                return Monads.Yield(result.AsSimple().ToNativeType().ToString());
            }

            // Any other result kind is rejected.
            throw new ProgrammerSanityException("Expected a role table.");
        }

        /// <summary>
        /// Checks wether a track with the same group key is currently executing.
        /// </summary>
        public async Task<EverybodyFinishedState> IsEverybodyElseFinished()
        {
            if (currentGroupKey.HasValue)
            {
                // The dispatcher's result is a maybe; a value means the join succeeded, and it is
                // passed on together with the flag.
                var result = await dispatcher.TryJoinTracksByGroupKey(currentGroupKey.Value, originalExecutionIdentity, processIdentity.Value);
                return new EverybodyFinishedState(result.IsSome(), result);
            }
            // Outside a group there is nothing to wait for, so it reports finished with no joined
            // trinkets.
            return new EverybodyFinishedState(true, Actually.No<ITrinketSpace>());
        }

        private static string FindPreviousUserOrNull(WorkflowStepInstance[] trail)
        {
            var swimlaneIdentity = trail.Last().AsHandover().HandoverStep.TargetSwimlaneIdentityOrNull;
            // The last pickup into the target swimlane wins; the entry point user is only a
            // fallback.
            return FindPreviousPickupUserOrNull(swimlaneIdentity, trail) ?? FindEntryPointUserOrNull(swimlaneIdentity, trail);
        }

        private static string FindPreviousPickupUserOrNull(string swimlaneIdentity, IReadOnlyList<WorkflowStepInstance> trail)
        {
            // Skips the current handover and takes the nearest earlier handover into the same
            // swimlane; a null identity matches null.
            var samePickup = trail.Reverse().Skip(1).OfType<HandoverStepInstance>().FirstOrDefault(i => i.HandoverStep.TargetSwimlaneIdentityOrNull == swimlaneIdentity);
            // The step right after that handover must be a PickupStepInstance, or the cast throws.
            return samePickup != null ? ((PickupStepInstance)trail[trail.FindIndex(samePickup) + 1]).User : null;
        }

        private static string FindEntryPointUserOrNull(string swimlaneIdentity, WorkflowStepInstance[] trail)
        {
            var entryPointTrail = trail.OfType<EntryPointInstance>().FirstOrDefault();
            // Only the first entry point counts, and only if it is a UserEntryPoint for the same
            // swimlane; for example, an entry point with swimlane "A" against target "B" returns
            // null.
            return entryPointTrail is { Step: UserEntryPoint userEntryPoint } && userEntryPoint.SwimlaneIdentityOrNull == swimlaneIdentity ? entryPointTrail.User : null;
        }
    }
}
