/*
 * Gathers the tracks spawned from one execution. Each CreateNewTrack call whose trail ends in a
 * handover adds a SpawnedExecution, whose pegged user and roles come from the handover step's
 * override expressions. These expressions resolve against the trinkets chained under a
 * 'previousSwimlaneUser' value, which is taken from an earlier pickup into the same swimlane or
 * from the entry point. IsSingleContinuation and IsEverybodyElseFinished tell the caller whether
 * the run just continues or must join sibling tracks through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class SpawnedExecutionForwarder : IExecutionNeighborhood
    {
        private readonly Guid originalExecutionIdentity;
		private readonly Guid? currentGroupKey;
		private readonly Guid? processIdentity;
        private IParallelTrackDispatcher dispatcher;
        private readonly List<SpawnedExecution> spawnedExecutions = new List<SpawnedExecution>();

        public SpawnedExecutionForwarder(
            Guid originalExecutionIdentity,
            IParallelTrackDispatcher dispatcher,
			Guid? processIdentity,
			Guid? currentGroupKey)
        {
            this.originalExecutionIdentity = originalExecutionIdentity;
            this.dispatcher = dispatcher;
			this.processIdentity = processIdentity;
			this.currentGroupKey = currentGroupKey;
        }

        public IEnumerable<SpawnedExecution> SpawnedExecutions
        {
            get { return spawnedExecutions; }
        }

        public IEnumerable<Guid> SpawnedExecutionIdentities
        {
            get { return SpawnedExecutions.Select(e => e.ExecutionIdentity); }
        }

        public bool IsSingleContinuation
        {
            // True only when exactly one track was spawned and it reuses the original identity,
            // for example when a single handover passed originalExecutionIdentity as executionId.
            get { return SpawnedExecutionIdentities.Count() == 1 && SpawnedExecutionIdentities.First() == originalExecutionIdentity; }
        }

        public void CreateNewTrack(IEnumerable<WorkflowStepInstance> handoverTrail, ITrinketSpace trinkets, Guid executionId)
        {
            var trailArray = handoverTrail.ToArray();
            var trailInCaseOfMerge = trailArray.Where(i => i.KeepWhenDelivering);
            // The workflow comes from the first step, so an empty trail throws here.
            var workflow = trailArray.First().Step.Workflow;

            if (trailArray.Last().IsHandover())
            {
                var handover = trailArray.Last().AsHandover();
                // Walks back from the step before the final handover to the closest earlier
                // handover. Its identity, or null if there is none, becomes the previous handover
                // identity.
                var nextHandoverIdentityOrNull = trailArray.Reverse().Skip(1).OfType<HandoverStepInstance>().FirstOrDefault()?.Identity;
                var overrideTrinket = CreateOverrideTrinketSpace(trinkets, FindPreviousUserOrNull(trailArray));
                var userOverrideOrNull = HasUserOverride(handover) ? CalculateUserOverride(handover, overrideTrinket) : null;
                IEnumerable<string> roles = handover.Roles;

                // The role override applies only when there is no user override or it resolves to
                // null or empty. A resolved user keeps the handover's own roles.
                if (string.IsNullOrEmpty(userOverrideOrNull) && HasRoleOverride(handover))
                    roles = CalculateRoleOverride(handover, overrideTrinket);

                // A missing processIdentity is stored as Guid.Empty. The plain trinkets, not the
                // override space, are copied into a dictionary.
                var instance = new SpawnedExecution(
                    handover.Identity, nextHandoverIdentityOrNull, executionId,
                    processIdentity ?? Guid.Empty, workflow.Version, workflow.Identity, trinkets.ToTrinketDictionary(),
                    trailInCaseOfMerge, roles, userOverrideOrNull);

                spawnedExecutions.Add(instance);
            }
        }

        private ITrinketSpace CreateOverrideTrinketSpace(ITrinketSpace trinkets, string previousUserOrNull)
        {
            return new ChainedTrinketSpace(new TrinketDictionary("previousSwimlaneUser", new StringTrinket(previousUserOrNull ?? "")), trinkets);
        }

        private bool HasUserOverride(HandoverStepInstance handover)
        {
            return !TemplateString.IsNullOrEmpty(handover.HandoverStep.UserOverrideExpressionOrNull);
        }

        private bool HasRoleOverride(HandoverStepInstance handover)
        {
            return !TemplateString.IsNullOrEmpty(handover.HandoverStep.RoleOverrideExpressionOrNull);
        }

        private string CalculateUserOverride(HandoverStepInstance handover, ITrinketSpace space)
        {
            return handover.HandoverStep.UserOverrideExpressionOrNull.ResolveToString(space);
        }

        private IEnumerable<string> CalculateRoleOverride(HandoverStepInstance handover, ITrinketSpace space)
        {
            var roles = handover.HandoverStep.RoleOverrideExpressionOrNull.ResolveToTrinket(space);

            if (roles.IsTable())
                using (var reader = roles.AsTable().GetReader())
                {
                    // ToArray runs inside the using block, so every record is read before the
                    // reader is disposed. Each record's 'path' field must be a StringTrinket, or
                    // Cast throws.
                    return reader.ToRecordTrinkets(roles.AsTable().FieldNames).Select(r => r["path"]).Cast<StringTrinket>().Select(t => t.Value).ToArray();
                }
            else if (roles.IsSimple())
                return (roles.AsSimple().ToNativeType()).ToString().Yield();
            else
                throw new ProgrammerSanityException("Expected a role table.");
        }

        public bool IsEverybodyElseFinished(out ITrinketSpace trinkets)
        {
			// Without a group key there is nothing to join, so it reports finished with null
			// trinkets. With a group key, processIdentity must also have a value, since .Value
			// throws otherwise.
			if (currentGroupKey.HasValue)
				return dispatcher.TryJoinTracksByGroupKey(currentGroupKey.Value, originalExecutionIdentity, processIdentity.Value, out trinkets);
			else
			{
				trinkets = null;
				return true;
			}
        }

        private static string FindPreviousUserOrNull(WorkflowStepInstance[] trail)
        {
            // Looks for the user last active in the final handover's target swimlane, first
            // through an earlier handover into it and then through a user entry point.
            var swimlaneIdentity = trail.Last().AsHandover().HandoverStep.TargetSwimlaneIdentityOrNull;
            return FindPreviousPickupUserOrNull(swimlaneIdentity, trail) ??
                   FindEntryPointUserOrNull(swimlaneIdentity, trail);
        }

        private static string FindPreviousPickupUserOrNull(string swimlaneIdentity, WorkflowStepInstance[] trail)
        {
            var handover = trail
                .Reverse()
                .Skip(1)
                .OfType<HandoverStepInstance>()
                .FirstOrDefault(i => i.HandoverStep.TargetSwimlaneIdentityOrNull == swimlaneIdentity);

            if (handover != null)
            {
                // Assumes the step right after a matching handover is a PickupStepInstance; the
                // cast throws otherwise.
                var p = (PickupStepInstance)trail[trail.FindIndex(handover) + 1];
                return p.User;
            }

            return null;
        }

        private static string FindEntryPointUserOrNull(string swimlaneIdentity, WorkflowStepInstance[] trail)
        {
            var entry = trail.OfType<EntryPointInstance>().FirstOrDefault();

            // Only the first entry point is checked, and it counts only if it is a UserEntryPoint
            // whose swimlane equals the target. Two null swimlane identities also match.
            if (entry != null && entry.Step is UserEntryPoint && entry.Step.Cast<UserEntryPoint>().SwimlaneIdentityOrNull == swimlaneIdentity)
                return entry.User;

            return null;
        }

    }
}
