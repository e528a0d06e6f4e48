/*
 * Tracks client-side workflow jobs in two layers: a tree of RunningJob records, with root records
 * and nested sub-workflow records, and a cache of live Job objects keyed by execution identity.
 * Each Start method builds a Job, records it under the matching RunningJob kind and caches it.
 * Resume methods return the cached Job, or rebuild it from the recorded workflow version and
 * identities. Cancel and Pause drop cached Jobs, and Cancel also removes the root record. Pack
 * writes only the root records and the consumed keys, and the packing constructor restores those
 * two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Watchable;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class JobStateContainer : ICanBePacked
    {
        /// <summary>
        /// Shared with every Job and RunningJob created here; it supplies execution contexts and
        /// the main workflow supplier.
        /// </summary>
        private readonly IJobEnvironment environment;
        /// <summary>
        /// Cache of live jobs. A job can have a RunningJob record without an entry here, for
        /// example after Pause or after unpacking, until a resume call rebuilds it.
        /// </summary>
        private readonly Dictionary<Guid, Job> activeJobs = new Dictionary<Guid, Job>();
        /// <summary>
        /// Root records only; sub-workflow records hang below them in each record's
        /// SubWorkflowJobs.
        /// </summary>
        private readonly WatchableList<RunningJob> runningRootJobs;
        /// <summary>
        /// Keyed by workflow identity, which StartLocal uses to discard the entry once that
        /// workflow starts locally.
        /// </summary>
        private readonly Dictionary<Guid, ITrinketSpace> savedTrinkets = new Dictionary<Guid, ITrinketSpace>();
        /// <summary>
        /// A set, so marking the same received key twice has no further effect.
        /// </summary>
        private readonly HashSet<string> consumedJobKeys = new HashSet<string>();

        internal JobStateContainer(IJobEnvironment environment)
        {
            this.environment = environment;
            this.runningRootJobs = new WatchableList<RunningJob>(environment);
        }

        internal Job GetActiveJob(Guid executionIdentity)
        {
            // The getter throws instead of producing a job, so a miss raises
            // ProgrammerSanityException and nothing is added to the cache.
            return GetInMemoryJob(executionIdentity, () => { throw new ProgrammerSanityException("Job is not active."); });
        }

        internal Job StartLocal(UserWorkflowExecution execution, Guid? processIdentity, string title, string icon)
        {
            var job = new Job(execution, this.environment, this, title, icon);
            this.PutLocallyStartedJob(job, processIdentity);
            this.PutInMemoryJob(job);
            // After a local start the saved start trinkets for that workflow are dropped, so
            // GetStartTrinketsOrNull then returns null for it.
            if (this.savedTrinkets.ContainsKey(execution.WorkflowIdentity)) this.savedTrinkets.Remove(execution.WorkflowIdentity);
            return job;
        }

        internal Job StartFromHandover(UserWorkflowExecution execution, ExecutionInfo executionInfo, string title, string icon)
        {
            // The received key comes from the handover info; the record keeps it so that
            // ResumeRootJob can pass it back to the rebuilt Job.
            var job = new Job(execution, this.environment, this, title, icon, ReceivedJobKey.FromHandedOver(executionInfo));
            this.PutPickedUpJob(job, executionInfo);
            this.PutInMemoryJob(job);
            return job;
        }

        internal Job StartFromSeed(UserWorkflowExecution execution, ExecutionSeed seed, Guid? processIdentity, string title, string icon)
        {
            var job = new Job(execution, this.environment, this, title, icon, ReceivedJobKey.FromSeed(seed));
            this.PutSeededJob(job, seed, processIdentity);
            this.PutInMemoryJob(job);
            return job;
        }

        internal Job StartSubWorkflowJob(UserWorkflowExecution execution, Guid parentJobIdentity, string title, string icon)
        {
            // The parent must already be cached; otherwise GetActiveJob throws before anything is
            // recorded or cached.
            var parentJob = this.GetActiveJob(parentJobIdentity);

            var job = new Job(execution, this.environment, this, parentJob, title, icon);
            // The parent record is searched through the whole tree, and the new sub record
            // inherits the parent record's process identity.
            this.PutSubWorkflowJob(job, parentJobIdentity);
            this.PutInMemoryJob(job);
            return job;
        }

        internal void Cancel(Guid executionIdentity)
        {
            // FullJobStack is lazy, so ToList takes a snapshot of the sub-workflow records for
            // which IsRootedIn returns true before the cache is changed.
            var jobs = this.FullJobStack.OfType<SubWorkflowRunningJob>().Where(j => j.IsRootedIn(executionIdentity)).ToList();
            foreach (var job in jobs)
            {
                this.ForgetIfInMemory(job.ExecutionIdentity);
            }
            this.ForgetIfInMemory(executionIdentity);
            // RemoveAll only scans root records, so an identity that belongs to a sub-workflow
            // removes nothing from the tree here.
            this.RemoveRunningRootJob(executionIdentity);
        }

        internal void Pause(Job job)
        {
            // State is saved before the cache entry goes; the RunningJob record stays, so a later
            // resume can rebuild the job.
            job.SaveState();
            this.ForgetIfInMemory(job.ExecutionIdentity);
        }

        internal void SetIsConsumed(string receivedJobKey)
        {
            this.consumedJobKeys.Add(receivedJobKey);
        }

        internal bool IsConsumed(string receivedJobKey)
        {
            return this.consumedJobKeys.Contains(receivedJobKey);
        }

        internal void ForgetConsumedKeys()
        {
            // Clearing also affects what the next Pack writes.
            this.consumedJobKeys.Clear();
        }

        private Job ResumeRootJob(RunningJob paused)
        {
            // On a cache miss, a fresh context is built from the record's workflow version,
            // execution identity and process identity. The rebuilt Job has no parent Job and keeps
            // the record's title, icon and received key. The caller must pass a non-null record.
            return GetInMemoryJob(paused.ExecutionIdentity, () =>
            {
                var context = this.environment.CreateExecutionContext(paused.WorkflowVersion, paused.ExecutionIdentity, paused.ProcessIdentity, this.environment.MainWorkflowSupplier);
                var execution = UserWorkflowExecution.Read(context);
                var resumed = new Job(execution, this.environment, this, paused.Title, paused.Icon, paused.ReceivedKey);
                return resumed;
            });
        }

        internal bool HasPausedOfflineJobs(Guid suitcaseVersionIdentifier)
        {
            // Only root records are checked; sub-workflow records are not consulted.
            return this.runningRootJobs.Any(j => j.SuitcaseVersionIdentifiers.Contains(suitcaseVersionIdentifier));
        }

        internal bool HasLocallyStartedJob(Guid workflowIdentity)
        {
            // Convenience overload; the out value is discarded.
            var executionIdentity = Guid.Empty;
            return HasLocallyStartedJob(workflowIdentity, out executionIdentity);
        }

        internal bool HasLocallyStartedJob(Guid workflowIdentity, out Guid executionIdentity)
        {
            // The first matching locally started record wins; on no match the out value is
            // Guid.Empty.
            var locallyStartedJob = this.runningRootJobs.OfType<LocallyStartedRunningJob>().FirstOrDefault(j => j.WorkflowIdentity == workflowIdentity);
            if (locallyStartedJob != null)
            {
                executionIdentity = locallyStartedJob.ExecutionIdentity;
                return true;
            }
            else
            {
                executionIdentity = Guid.Empty;
                return false;
            }
        }

        internal bool HasPickedUpJob(Guid handoverIdentity)
        {
            var executionIdentity = Guid.Empty;
            return HasPickedUpJob(handoverIdentity, out executionIdentity);
        }

        internal bool HasPickedUpJob(Guid handoverIdentity, out Guid executionIdentity)
        {
            // Matched by the handover identity stored in the record's ExecutionInfo.
            var pickedUpJob = this.runningRootJobs.OfType<PickedUpRunningJob>().FirstOrDefault(j => j.ExecutionInfo.HandoverIdentity == handoverIdentity);
            if (pickedUpJob != null)
            {
                executionIdentity = pickedUpJob.ExecutionIdentity;
                return true;
            }
            else
            {
                executionIdentity = Guid.Empty;
                return false;
            }
        }

        internal bool HasStartedFromSeed(Guid workflowIdentity, string seedKey)
        {
            var executionIdentity = Guid.Empty;
            return HasStartedFromSeed(workflowIdentity, seedKey, out executionIdentity);
        }

        internal bool HasStartedFromSeed(Guid workflowIdentity, string seedKey, out Guid executionIdentity)
        {
            // A match needs both the seed key and the workflow identity, while ResumeSeededJob
            // matches on the seed key alone.
            var seededJob = this.runningRootJobs.OfType<SeededRunningJob>().FirstOrDefault(j => (j.SeedKey == seedKey) && (j.WorkflowIdentity == workflowIdentity));
            if (seededJob != null)
            {
                executionIdentity = seededJob.ExecutionIdentity;
                return true;
            }
            else
            {
                executionIdentity = Guid.Empty;
                return false;
            }
        }

        internal void ClearLocallyStartedJob(Guid workflowIdentity)
        {
            var locallyStartedJob = this.runningRootJobs.OfType<LocallyStartedRunningJob>().FirstOrDefault(j => j.WorkflowIdentity == workflowIdentity);
            if (locallyStartedJob != null)
            {
                // Cancel drops the cached jobs of the execution and its sub-workflows and removes
                // the root record.
                this.Cancel(locallyStartedJob.ExecutionIdentity);
            }
        }

        internal void SetStartTrinkets(Guid key, ITrinketSpace startTrinketSpace)
        {
            // Overwrites any earlier trinket space stored under the same key.
            this.savedTrinkets[key] = startTrinketSpace;         
        }

        public ITrinketSpace GetStartTrinketsOrNull(Guid workflowIdentity)
        {
            if (this.savedTrinkets.ContainsKey(workflowIdentity)) return this.savedTrinkets[workflowIdentity];
            else return null;
        }

        internal Job ResumeLocallyStartedJob(Guid workflowIdentity)
        {
            var locallyStartedJob = this.runningRootJobs.OfType<LocallyStartedRunningJob>().FirstOrDefault(j => j.WorkflowIdentity == workflowIdentity);
            // FirstOrDefault yields null when no record matches, and ResumeRootJob reads the
            // record's identity first.
            return this.ResumeRootJob(locallyStartedJob);
        }

        internal Job ResumePickedUpJob(Guid handoverIdentity)
        {
            var locallyStartedJob = this.runningRootJobs.OfType<PickedUpRunningJob>().FirstOrDefault(j => j.ExecutionInfo.HandoverIdentity == handoverIdentity);
            return this.ResumeRootJob(locallyStartedJob);
        }

        internal Job ResumeSeededJob(string seedKey)
        {
            var seededJob = this.runningRootJobs.OfType<SeededRunningJob>().FirstOrDefault(j => j.SeedKey == seedKey);
            return this.ResumeRootJob(seededJob);
        }

        public bool HasJob(Guid executionIdentity)
        {
            // Searches root and nested records, whether or not the job is cached.
            return this.FullJobStack.Any(j => j.ExecutionIdentity == executionIdentity);
        }

        internal Job ResumeJob(Guid executionIdentity)
        {
            // Throws ProgrammerSanityException when no record in the tree has this identity.
            var runningJob = this.FindRunningJob(executionIdentity);
            var path = new List<Guid> { runningJob.ExecutionIdentity };
            var jobWorkflowVersions = new Dictionary<Guid, Guid>();
            jobWorkflowVersions.Add(executionIdentity, runningJob.WorkflowVersion);
            // Walks parent links upward. For sub C under sub B under root A, path becomes [C, B,
            // A], and Reverse below turns it into [A, B, C].
            var j = Monads.IfNotNull(runningJob as SubWorkflowRunningJob, (SubWorkflowRunningJob s) => s.Parent);
            while (j != null)
            {
                jobWorkflowVersions.Add(j.ExecutionIdentity, j.WorkflowVersion);
                path.Add(j.ExecutionIdentity);
                j = Monads.IfNotNull(j as SubWorkflowRunningJob, (SubWorkflowRunningJob s) => s.Parent);
            }
            path.Reverse();
            // The root is resumed from its root record if not cached; First throws if no root
            // record has that identity.
            var job = GetInMemoryJob(path.First(), () => this.ResumeRootJob(this.runningRootJobs.First(r => r.ExecutionIdentity == path.First())));
            // The root's process identity is reused for every descendant context that gets
            // rebuilt.
            Guid? processIdentity = job.ProcessIdentity;
            foreach (var sub in path.Skip(1))
            {
                job = GetInMemoryJob(sub, () =>
                {
                    // The lambda runs inside GetInMemoryJob before job is reassigned, so job here
                    // is the previous level's Job. Each child context comes from that parent's
                    // ChildContextCreator and an embedded supplier built from the main supplier.
                    var context = job.ChildContextCreator.CreateExecutionContext(jobWorkflowVersions[sub], sub, processIdentity, job.CreateEmbeddedWorkflowSupplier(this.environment.MainWorkflowSupplier));
                    var execution = UserWorkflowExecution.Read(context);
                    // Each rebuilt level takes its title and icon from the record of the requested
                    // job.
                    var resumed = new Job(execution, this.environment, this, job, runningJob.Title, runningJob.Icon);
                    return resumed;
                });
            }
            return job;
        }

        internal IEnumerable<Guid> RunningRootExecutions 
        {
            get
            {
                // Only root executions; sub-workflow identities are not included.
                return runningRootJobs.Select(j => j.ExecutionIdentity);
            }
        }

        internal IEnumerable<Guid> RunningProcesses
        {
            get
            {
                // Roots without a process identity are skipped; roots sharing a process yield it
                // more than once.
                return this.runningRootJobs.Where(j => j.ProcessIdentity.HasValue).Select(j => j.ProcessIdentity.Value);
            }   
        }

        internal IEnumerable<ExecutionInfo> RunningPickedUpExecutions 
        {
            get
            {
                return this.runningRootJobs.OfType<PickedUpRunningJob>().Select(j => j.ExecutionInfo);
            }
        }

        internal IEnumerable<ExecutionSeed> RunningSeededExecutions
        {
            get
            {
                return this.runningRootJobs.OfType<SeededRunningJob>().Select(j => j.Seed);
            }
        }

        private RunningJob FindRunningJob(Guid executionIdentity)
        {
            RunningJob job = null;
            // Select is lazy and the loop breaks on the first non-null result, so roots after the
            // match are not searched.
            foreach (var j in this.runningRootJobs.Select(j => this.FindRunningJobOrNull(executionIdentity, j)).Where(j => j != null))
            {
                job = j;
                break;
            }
            if (job == null) throw new ProgrammerSanityException("Cannot find running job");
            return job;
        }

        private RunningJob FindRunningJobOrNull(Guid searchFor, RunningJob parent)
        {
            if (parent.ExecutionIdentity == searchFor) return parent;
            // Depth-first: a node matches before its children, and the first matching child
            // subtree wins.
            return parent.SubWorkflowJobs.Select(j => this.FindRunningJobOrNull(searchFor, j)).Where(j => j != null).FirstOrDefault();
        }

        private void PutInMemoryJob(Job job)
        {
            this.activeJobs[job.ExecutionIdentity] = job;
        }

        protected void ForgetIfInMemory(Job job)
        {
            this.ForgetIfInMemory(job.ExecutionIdentity);
        }

        protected void ForgetIfInMemory(Guid executionIdentity)
        {
            // An identity that is not cached is ignored.
            if (this.activeJobs.ContainsKey(executionIdentity)) this.activeJobs.Remove(executionIdentity);
        }

        private Job GetInMemoryJob(Guid executionIdentity, Func<Job> getter)
        {
            // The getter runs only on a miss and its result is cached, so a second call with the
            // same identity returns the same instance.
            if (activeJobs.ContainsKey(executionIdentity)) return activeJobs[executionIdentity];
            else
            {
                var fetched = getter();
                PutInMemoryJob(fetched);
                return fetched;
            }
        }

        private void PutLocallyStartedJob(Job job, Guid? processIdentity)
        {
            this.runningRootJobs.Add(new LocallyStartedRunningJob(job.WorkflowIdentity, job.WorkflowVersion, job.ExecutionIdentity, processIdentity, environment, job.Title, job.Icon, job.SuitcaseVersionIdentifiers));
        }

        private void PutPickedUpJob(Job job, ExecutionInfo executionInfo)
        {
            this.runningRootJobs.Add(new PickedUpRunningJob(executionInfo, environment, job.Title, job.Icon));
        }

        private void PutSeededJob(Job job, ExecutionSeed seed, Guid? processIdentity)
        {
            this.runningRootJobs.Add(new SeededRunningJob(seed, job.ExecutionIdentity, processIdentity, environment, job.Title, job.Icon, job.SuitcaseVersionIdentifiers));
        }

        private void PutSubWorkflowJob(Job job, Guid parentIdentity)
        {
            var parent = FindRunningJob(parentIdentity);
            // Throws via FindRunningJob if the parent record is not in the tree.
            parent.SubWorkflowJobs.Add(new SubWorkflowRunningJob(job.WorkflowIdentity, job.WorkflowVersion, job.ExecutionIdentity, parent.ProcessIdentity, parent, environment, job.Title, job.Icon));
        }

        private void RemoveRunningRootJob(Guid executionIdentity)
        {
            // Removes every root record with this identity, not just the first.
            this.runningRootJobs.RemoveAll(j => j.ExecutionIdentity == executionIdentity);
        }

        private IEnumerable<RunningJob> FullJobStack
        {
            get
            {
                // Root records come first, followed by the JobStack of each root; Cancel and
                // HasJob both search this sequence.
                foreach (var job in this.runningRootJobs) yield return job;
                foreach (var job in this.runningRootJobs.SelectMany(j => j.JobStack)) yield return job;
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Only root records and consumed keys are packed; cached Jobs and saved start trinkets
            // are left out.
            return new PackedJobStateContainer
            {
                RunningJobs = Packer.PackMany(this.runningRootJobs.Cast<ICanBePacked>(), packingContext),
                Consumed = this.consumedJobKeys.ToList()
            };
        }

        public JobStateContainer(PackedJobStateContainer packed, PackingContext context)
        {
            // The packing context must carry an IJobEnvironment for Peek to return.
            this.environment = context.Peek<IJobEnvironment>();
            this.runningRootJobs = Unpacker.UnpackMany<RunningJob>(packed.RunningJobs, context).ToWatchableList(this.environment);
            // The packed list is passed through IfExists before each key is added, and duplicate
            // keys collapse in the set.
            packed.Consumed.IfExists(l => l.ForEach(k => this.consumedJobKeys.Add(k)));
        }
    }
}
