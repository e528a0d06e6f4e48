/*
 * Navigation helpers over a job's trail of step instances and its chain of parent jobs. The
 * "previous user step" is the second-newest UserStepInstance in the trail. Moving back one step
 * and the check that allows it both use that definition. The pinned-step helpers collect pinned
 * instances from this job alone or from the whole parent chain.
 */
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public static class JobExtensions
    {
        public static bool CanMoveBackOneStep(this Job job)
        {
            var previousUserStepOrNull = job.PreviousUserStepInstanceOrNull();
            return previousUserStepOrNull != null && job.CanMoveBackTo(previousUserStepOrNull);
        }

        public static IReadOnlyCollection<WorkflowStepInstance> MoveBackOneStep(this Job job)
            => job.MoveBack(job.PreviousUserStepInstanceOrNull()).ToList();

        /// <summary>
        /// Skip(1) drops the newest user step instance, so only earlier visits count. Example: user
        /// steps A, B, A with current step A; reversed and skipped this gives B, A, which contains
        /// A, so the result is true.
        /// </summary>
        public static bool HasSeenCurrentUserStepBefore(this Job job)
            => job.CurrentUserStepInstance != null
            && job.Trail.OfType<UserStepInstance>().Reverse().Skip(1).Any(s => s.UserStep == job.CurrentUserStepInstance.UserStep);

        /// <summary>
        /// Returns null when the trail holds fewer than two user step instances.
        /// </summary>
        public static UserStepInstance PreviousUserStepInstanceOrNull(this Job job)
            => job.Trail.OfType<UserStepInstance>().Reverse().Skip(1).FirstOrDefault();

        public static Guid RootJobId(this Job job)
        {
            // Walks up to the topmost job; a job with no parent returns its own ExecutionIdentity.
            while (job.ParentJob != null)
            {
                job = job.ParentJob;
            }
            return job.ExecutionIdentity;
        }

        public static IEnumerable<PinnedStepInstance> GetLocalPinnedSteps(this Job job)
            => job.Trail.Where(j => j.IsPinned()).Cast<PinnedStepInstance>();

        /// <summary>
        /// Parents are yielded nearest first, so Reverse puts the root job's pinned steps first and
        /// this job's own steps last. Within each job they keep trail order.
        /// </summary>
        public static IEnumerable<PinnedStepInstance> GetAllPinnedSteps(this Job job)
            => GetAllParentJobs(job).Reverse().SelectMany(GetLocalPinnedSteps).Concat(GetLocalPinnedSteps(job));

        private static IEnumerable<Job> GetAllParentJobs(Job job)
        {
            var parent = job.ParentJob;
            while (parent != null)
            {
                yield return parent;
                parent = parent.ParentJob;
            }
        }
    }
}
