/*
 * Tracks workflow jobs at two levels: a watchable list of RunningJob records for root jobs, with
 * sub-workflow records nested under their parents, and a dictionary of live Job objects keyed by
 * execution identity. The Start methods create a Job, add its record to the tree and cache the
 * Job. The Resume methods return the cached Job, or rebuild it from an execution context created
 * from the stored record. Pause saves a job's state and drops only the live object, while Cancel
 * drops live objects and removes the root record. Only the record list and the consumed
 * received-job keys are packed, so live jobs and start trinkets do not survive a pack and unpack.
 */
using ElbeRix.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class JobStateContainer : ICanBePacked, ITypeConvertable
    {
        private readonly IJobEnvironment environment;
        /// <summary>
        /// Live Job objects by execution identity; a job is here only after a Start method or a
        /// resume put it here, and Pause or Cancel take it out again.
        /// </summary>
        private readonly Dictionary<Guid, Job> activeJobs = new Dictionary<Guid, Job>();
        /// <summary>
        /// Root records; each record holds its sub-workflow records in SubWorkflowJobs, so the
        /// lookups below walk this tree. The environment serves as the list's watcher and is also
        /// passed to every record as its change watcher.
        /// </summary>
        private readonly WatchableList<RunningJob> runningRootJobs;
        /// <summary>
        /// Start trinket spaces by workflow identity (SetStartTrinkets accepts any Guid key);
        /// StartLocal discards the entry for its workflow.
        /// </summary>
        private readonly Dictionary<Guid, ITrinketSpace> savedTrinkets = new Dictionary<Guid, ITrinketSpace>();
        /// <summary>
        /// Received job keys marked as consumed; being a set, marking the same key twice has no
        /// effect.
        /// </summary>
        private readonly HashSet<string> consumedJobKeys = new HashSet<string>();

        public JobStateContainer(IJobEnvironment environment)
        {
            this.environment = environment;
            this.runningRootJobs = new WatchableList<RunningJob>(environment);
        }

        #region manipulations

        /// <summary>
        /// Only ever returns a job that is already in memory: the fallback getter throws, and
        /// because GetInMemoryJob is async the ProgrammerSanityException surfaces when the returned
        /// ValueTask is awaited.
        /// </summary>
        public ValueTask<Job> GetActiveJob(Guid executionIdentity)
        {
            return GetInMemoryJob(executionIdentity, () =>
            {
                throw new ProgrammerSanityException("Job is not active.");
            });
        }

        /// <summary>
        /// The process identity goes only into the new record, not into the Job. Starting locally
        /// also discards any start trinkets saved for the same workflow identity, so
        /// GetStartTrinketsOrNull returns null for it afterwards.
        /// </summary>
        public Job StartLocal(UserWorkflowExecution execution, Guid? processIdentity, string title,
            string icon)
        {
            var job = new Job(execution, environment, this, title, icon);
            PutLocallyStartedJob(job, processIdentity);
            PutInMemoryJob(job);
            if (savedTrinkets.ContainsKey(execution.WorkflowIdentity))
            {
                savedTrinkets.Remove(execution.WorkflowIdentity);
            }
            return job;
        }

        /// <summary>
        /// The record takes its identities from executionInfo rather than from the Job, and the
        /// Job's received key is built from the same info; HasPickedUpJob and ResumePickedUpJob
        /// later find the record by its handover identity.
        /// </summary>
        public Job StartFromHandover(UserWorkflowExecution execution, ExecutionInfo executionInfo,
            string title, string icon)
        {
            var job = new Job(execution, environment, this, title, icon, ReceivedJobKey.FromHandedOver(executionInfo));
            PutPickedUpJob(job, executionInfo);
            PutInMemoryJob(job);
            return job;
        }

        /// <summary>
        /// The seed builds the Job's received key and is stored in the record, where
        /// HasStartedFromSeed matches its seed key together with the workflow identity.
        /// </summary>
        public Job StartFromSeed(UserWorkflowExecution execution, ExecutionSeed seed, Guid? processIdentity, string title,
            string icon)
        {
            var job = new Job(execution, environment, this, title, icon, ReceivedJobKey.FromSeed(seed));
            PutSeededJob(job, seed, processIdentity);
            PutInMemoryJob(job);
            return job;
        }

        /// <summary>
        /// The parent must be live in memory (GetActiveJob throws otherwise), and its record must
        /// be in the tree (FindRunningJob throws otherwise). The new record is nested under the
        /// parent's record, not added to the root list.
        /// </summary>
        public async ValueTask<Job> StartSubWorkflowJob(UserWorkflowExecution execution,
            Guid parentJobIdentity, string title, string icon)
        {
            var parent = await GetActiveJob(parentJobIdentity);
            var job = new Job(execution, environment, this, parent, title, icon);
            PutSubWorkflowJob(job, parentJobIdentity);
            PutInMemoryJob(job);
            return job;
        }

        /// <summary>
        /// Sub-workflow records rooted in the execution are collected with ToList before the loop.
        /// They and the execution itself are dropped from memory, and then the root record with
        /// this identity is removed from the list.
        /// </summary>
        public void Cancel(Guid executionIdentity)
        {
            foreach (var sub in FullJobStack.OfType<SubWorkflowRunningJob>().Where(j => j.IsRootedIn(executionIdentity))
                .ToList())
            {
                ForgetIfInMemory(sub.ExecutionIdentity);
            }
            ForgetIfInMemory(executionIdentity);
            RemoveRunningRootJob(executionIdentity);
        }

        /// <summary>
        /// State is saved before the live job is dropped. The record stays in the list, so a Resume
        /// method can rebuild the job later.
        /// </summary>
        public async Task Pause(Job job)
        {
            await job.SaveState();
            ForgetIfInMemory(job.ExecutionIdentity);
        }

        public void SetIsConsumed(string receivedJobKey)
        {
            consumedJobKeys.Add(receivedJobKey);
        }

        public bool IsConsumed(string receivedJobKey)
        {
            return consumedJobKeys.Contains(receivedJobKey);
        }

        /// <summary>
        /// Empties the set, after which IsConsumed is false for every key and the next Pack stores
        /// no consumed keys.
        /// </summary>
        public void ForgetConsumedKeys()
        {
            consumedJobKeys.Clear();
        }

        #endregion

        #region queries

        /// <summary>
        /// Exposes the set itself, so adding a key while a caller enumerates it makes that
        /// enumeration throw.
        /// </summary>
        public IEnumerable<string> ConsumedJobKeys => consumedJobKeys;

        /// <summary>
        /// Returns the cached Job when there is one. Otherwise it creates an execution context from
        /// the record's workflow version, execution and process identities, the main workflow
        /// supplier and the two prevent flags. It reads the execution from that context and builds
        /// a root Job with the record's title, icon and received key, which GetInMemoryJob then
        /// caches. paused must not be null, because its ExecutionIdentity is read first.
        /// </summary>
        public ValueTask<Job> ResumeRootJob(RunningJob paused)
        {
            return GetInMemoryJob(paused.ExecutionIdentity, async () => new Job(await UserWorkflowExecution.Read(
                await environment.CreateExecutionContext(paused.WorkflowVersion, paused.ExecutionIdentity,
                    paused.ProcessIdentity, environment.MainWorkflowSupplier, paused.PreventUserGoBack,
                    paused.PreventUserToPause)), environment, this, paused.Title,
                paused.Icon, paused.ReceivedKey));
        }

        /// <summary>
        /// True when any root record lists this suitcase version; only root records are checked,
        /// and picked-up records are built with an empty suitcase list.
        /// </summary>
        public bool HasPausedOfflineJobs(Guid suitcaseVersionIdentifier)
        {
            return runningRootJobs.Any(j => j.SuitcaseVersionIdentifiers.Contains(suitcaseVersionIdentifier));
        }

        public bool HasLocallyStartedJob(Guid workflowIdentity)
        {
            return HasLocallyStartedJob(workflowIdentity, out _);
        }

        /// <summary>
        /// Uses the first locally started root record for the workflow. executionIdentity is
        /// Guid.Empty when nothing matches, so it only means something when the result is true.
        /// </summary>
        public bool HasLocallyStartedJob(Guid workflowIdentity, out Guid executionIdentity)
        {
            var j = runningRootJobs.OfType<LocallyStartedRunningJob>().FirstOrDefault(j => j.WorkflowIdentity == workflowIdentity);
            if (j != null)
            {
                executionIdentity = j.ExecutionIdentity;
                return true;
            }

            executionIdentity = Guid.Empty;
            return false;
        }

        public bool HasPickedUpJob(Guid handoverIdentity)
        {
            return HasPickedUpJob(handoverIdentity, out _);
        }

        /// <summary>
        /// Matches the handover identity inside the record's ExecutionInfo; executionIdentity is
        /// Guid.Empty when nothing matches.
        /// </summary>
        public bool HasPickedUpJob(Guid handoverIdentity, out Guid executionIdentity)
        {
            var j = runningRootJobs.OfType<PickedUpRunningJob>().FirstOrDefault(j => j.ExecutionInfo.HandoverIdentity == handoverIdentity);
            if (j != null)
            {
                executionIdentity = j.ExecutionIdentity;
                return true;
            }

            executionIdentity = Guid.Empty;
            return false;
        }

        public bool HasStartedFromSeed(Guid workflowIdentity, string seedKey)
        {
            return HasStartedFromSeed(workflowIdentity, seedKey, out _);
        }

        /// <summary>
        /// Both the seed key and the workflow identity must match; the same seed key under another
        /// workflow does not count.
        /// </summary>
        public bool HasStartedFromSeed(Guid workflowIdentity, string seedKey, out Guid executionIdentity)
        {
            var j = runningRootJobs.OfType<SeededRunningJob>().FirstOrDefault(j => j.SeedKey == seedKey && j.WorkflowIdentity == workflowIdentity);
            executionIdentity = j?.ExecutionIdentity ?? Guid.Empty;
            return j != null;
        }

        /// <summary>
        /// Goes through Cancel, so the job's sub-workflows are dropped from memory as well; nothing
        /// happens when no locally started record exists for the workflow.
        /// </summary>
        public void ClearLocallyStartedJob(Guid workflowIdentity)
        {
            var j = runningRootJobs.OfType<LocallyStartedRunningJob>().FirstOrDefault(j => j.WorkflowIdentity == workflowIdentity);
            if (j != null)
            {
                Cancel(j.ExecutionIdentity);
            }
        }

        /// <summary>
        /// Overwrites any trinket space stored earlier under the same key.
        /// </summary>
        public void SetStartTrinkets(Guid key, ITrinketSpace startTrinketSpace)
        {
            savedTrinkets[key] = startTrinketSpace;
        }

        /// <summary>
        /// Returns null when nothing is stored. Entries survive Pause and Cancel and are removed
        /// only by StartLocal for the same workflow.
        /// </summary>
        public ITrinketSpace GetStartTrinketsOrNull(Guid workflowIdentity)
        {
            if (!savedTrinkets.TryGetValue(workflowIdentity, out var trinkets))
            {
                return null;
            }

            return trinkets;
        }

        /// <summary>
        /// A matching record must exist: otherwise FirstOrDefault yields null and ResumeRootJob
        /// dereferences it. HasLocallyStartedJob answers whether one exists.
        /// </summary>
        public ValueTask<Job> ResumeLocallyStartedJob(Guid workflowIdentity)
        {
            var j = runningRootJobs.OfType<LocallyStartedRunningJob>().FirstOrDefault(j => j.WorkflowIdentity == workflowIdentity);
            return ResumeRootJob(j);
        }

        public ValueTask<Job> ResumePickedUpJob(Guid handoverIdentity)
        {
            var j = runningRootJobs.OfType<PickedUpRunningJob>().FirstOrDefault(j => j.ExecutionInfo.HandoverIdentity == handoverIdentity);
            return ResumeRootJob(j);
        }

        /// <summary>
        /// Matches on the seed key alone, unlike HasStartedFromSeed, so the first seeded record
        /// with that key is resumed whatever its workflow.
        /// </summary>
        public ValueTask<Job> ResumeSeededJob(string seedKey)
        {
            var job = runningRootJobs.OfType<SeededRunningJob>().FirstOrDefault(j => j.SeedKey == seedKey);
            return ResumeRootJob(job);
        }

        /// <summary>
        /// Searches the root records plus each root's JobStack, so sub-workflow records count too,
        /// whether or not the job is live.
        /// </summary>
        public bool HasJob(Guid executionIdentity)
        {
            return FullJobStack.Any(j => j.ExecutionIdentity == executionIdentity);
        }

        /// <summary>
        /// Rebuilds the chain of live jobs from the root down to the requested one. The record is
        /// found anywhere in the tree and its Parent links are followed upwards. For root R, sub A
        /// and requested sub B, path is [B, A, R] before the reverse and [R, A, B] after, and
        /// jobWorkflowVersions maps all three to their workflow versions.
        /// </summary>
        public async ValueTask<Job> ResumeJob(Guid executionIdentity)
        {
            var originRunningJob = FindRunningJob(executionIdentity);
            var path = new List<Guid>() {originRunningJob.ExecutionIdentity};
            var jobWorkflowVersions = new Dictionary<Guid, Guid>() {{executionIdentity, originRunningJob.WorkflowVersion}};

            var jp = (originRunningJob as SubWorkflowRunningJob)?.Parent;
            while (jp != null)
            {
                jobWorkflowVersions.Add(jp.ExecutionIdentity, jp.WorkflowVersion);
                path.Add(jp.ExecutionIdentity);
                jp = (jp as SubWorkflowRunningJob)?.Parent;
            }

            path.Reverse();
            // The root comes from memory, or it is resumed from its root record, which is in the
            // root list because the Parent chain ends at a root found by FindRunningJob.
            var root = await GetInMemoryJob(path.First(),
                () => ResumeRootJob(runningRootJobs.First(r => r.ExecutionIdentity == path.First())));
            var job = root;
            var processIdentity = job.ProcessIdentity;
            // Each sub job comes from memory or is rebuilt with its parent Job's child context
            // creator and embedded workflow supplier. The getter runs inside GetInMemoryJob before
            // job is reassigned, so inside the lambda job is still the parent. Every rebuilt sub
            // job uses the root's process identity and takes its title, icon and prevent flags
            // from the requested record, not from its own.
            foreach (var sub in path.Skip(1))
            {
                job = await GetInMemoryJob(sub, async () => new Job(await UserWorkflowExecution.Read(
                    await job.ChildContextCreator.CreateExecutionContext(jobWorkflowVersions[sub], sub,
                        processIdentity, job.CreateEmbeddedWorkflowSupplier(environment.MainWorkflowSupplier),
                        originRunningJob.PreventUserGoBack, originRunningJob.PreventUserToPause)),
                    environment, this, job, originRunningJob.Title, originRunningJob.Icon));
            }

            return job;
        }

        public IEnumerable<Guid> RunningRootExecutions => runningRootJobs.Select(j => j.ExecutionIdentity);
        /// <summary>
        /// Roots without a process identity are skipped, and several roots in one process yield
        /// that identity more than once.
        /// </summary>
        public IEnumerable<Guid> RunningProcesses => runningRootJobs.Where(j => j.ProcessIdentity.HasValue).Select(j => j.ProcessIdentity.Value);
        public IEnumerable<ExecutionInfo> RunningPickedUpExecutions =>
            runningRootJobs.OfType<PickedUpRunningJob>().Select(j => j.ExecutionInfo);
        public IEnumerable<ExecutionSeed> RunningSeededExecutions =>
            runningRootJobs.OfType<SeededRunningJob>().Select(j => j.Seed);
        /// <summary>
        /// Returns the watchable list itself as an enumerable.
        /// </summary>
        public IEnumerable<RunningJob> RunningJobs => runningRootJobs;

        #endregion

        #region internals

        /// <summary>
        /// Returns the first match of a depth-first search over each root's tree, or throws
        /// ProgrammerSanityException when no record has the identity.
        /// </summary>
        private RunningJob FindRunningJob(Guid executionIdentity)
        {
            var job = runningRootJobs.Select(j => FindRunningJobOrNull(executionIdentity, j)).FirstOrDefault(j => j != null);
            if (job == null)
            {
                throw new ProgrammerSanityException($"Cannot find running job with the execution id: {executionIdentity}");
            }

            return job;
        }

        /// <summary>
        /// Checks this record, then recurses into each sub record in order, returning null when the
        /// whole subtree has no match.
        /// </summary>
        private RunningJob FindRunningJobOrNull(Guid searchFor, RunningJob parent)
        {
            if (parent.ExecutionIdentity == searchFor)
            {
                return parent;
            }

            return parent.SubWorkflowJobs.Select(j => FindRunningJobOrNull(searchFor, j)).FirstOrDefault(j => j != null);
        }

        private void PutInMemoryJob(Job job) => activeJobs[job.ExecutionIdentity] = job;
        protected void ForgetIfInMemory(Job job) => ForgetIfInMemory(job.ExecutionIdentity);
        protected void ForgetIfInMemory(Guid executionIdentity)
        {
            if (activeJobs.ContainsKey(executionIdentity))
            {
                activeJobs.Remove(executionIdentity);
            }
        }

        /// <summary>
        /// Returns the cached Job, or awaits the getter and caches its result, so repeated resumes
        /// of one execution return the same instance until it is forgotten. A getter that throws
        /// leaves the cache unchanged.
        /// </summary>
        private async ValueTask<Job> GetInMemoryJob(Guid executionIdentity, Func<ValueTask<Job>> getter)
        {
            if (activeJobs.TryGetValue(executionIdentity, out var job))
            {
                return job;
            }

            var freshJob = await getter();
            PutInMemoryJob(freshJob);
            return freshJob;
        }

        /// <summary>
        /// Only locally started and seeded records get the job's suitcase identifiers; picked-up
        /// records do not.
        /// </summary>
        private void PutLocallyStartedJob(Job job, Guid? processIdentity)
        {
            runningRootJobs.Add(new LocallyStartedRunningJob(job.WorkflowIdentity, job.WorkflowVersion, job.ExecutionIdentity, processIdentity, environment, job.Title, job.Icon, job.SuitcaseVersionIdentifiers, job.PreventUserGoBack, job.PreventUserToPause));
        }

        private void PutPickedUpJob(Job job, ExecutionInfo executionInfo)
        {
            runningRootJobs.Add(new PickedUpRunningJob(executionInfo, environment, job.Title, job.Icon, job.PreventUserGoBack, job.PreventUserToPause));
        }

        private void PutSeededJob(Job job, ExecutionSeed seed, Guid? processIdentity)
        {
            runningRootJobs.Add(new SeededRunningJob(seed, job.ExecutionIdentity, processIdentity, environment, job.Title, job.Icon, job.SuitcaseVersionIdentifiers, job.PreventUserGoBack, job.PreventUserToPause));
        }

        /// <summary>
        /// The sub record takes its parent record's process identity rather than having one of its
        /// own.
        /// </summary>
        private void PutSubWorkflowJob(Job job, Guid parentIdentity)
        {
            var parent = FindRunningJob(parentIdentity);
            parent.SubWorkflowJobs.Add(new SubWorkflowRunningJob(job.WorkflowIdentity, job.WorkflowVersion,
                job.ExecutionIdentity, parent.ProcessIdentity, parent, environment, job.Title, job.Icon,
                job.PreventUserGoBack, job.PreventUserToPause));
        }

        /// <summary>
        /// Only root records are matched, so a sub-workflow identity removes nothing here.
        /// </summary>
        private void RemoveRunningRootJob(Guid executionIdentity) => runningRootJobs.RemoveAll(j => j.ExecutionIdentity == executionIdentity);

        /// <summary>
        /// Root records first, then each root's JobStack; Cancel and HasJob search through this.
        /// </summary>
        private IEnumerable<RunningJob> FullJobStack => runningRootJobs.Concat(runningRootJobs.SelectMany(j => j.JobStack));

        #endregion

        #region packing

        /// <summary>
        /// Packs only the root records and the consumed keys; live jobs and saved trinkets are left
        /// out.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedJobStateContainer();
            packed.RunningJobs = Packer.PackMany(runningRootJobs.Cast<ICanBePacked>(), packingContext);
            packed.Consumed = consumedJobKeys.ToList();
            return packed;
        }

        /// <summary>
        /// Both restoring constructors take the environment from the packing context, so an
        /// IJobEnvironment must be on it, and both start with no live jobs and no saved trinkets.
        /// </summary>
        public JobStateContainer(PackedJobStateContainer packed, PackingContext context)
        {
            environment = context.Peek<IJobEnvironment>();
            runningRootJobs = WatchableUtil.ToWatchableList(Unpacker.UnpackMany<RunningJob>(packed.RunningJobs, context), environment);
            packed.Consumed.IfExists(l => l.ForEach(k => consumedJobKeys.Add(k)));
        }
        /// <summary>
        /// The container already holds RunningJob objects, so they are wrapped without unpacking,
        /// and its consumed keys are copied into the set.
        /// </summary>
        public JobStateContainer(JobStateContainerContainer container, PackingContext context)
        {
            environment = context.Peek<IJobEnvironment>();
            runningRootJobs = WatchableUtil.ToWatchableList(container.RunningJobs, environment);
            container.Consumed.ForEach(k => consumedJobKeys.Add(k));
        }

        #endregion
    }
}
