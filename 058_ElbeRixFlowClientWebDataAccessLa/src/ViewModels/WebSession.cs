/*
 * Wraps a RuntimeSession and gives the web layer its entry points to it. Session properties read
 * through to the underlying flow session on each access. The Work overloads run a callback against
 * the runtime session or against a running job. The job-based overloads parse string ids to Guids,
 * look up the job, invoke the callback, then save the job and, when it has ended and has a parent,
 * the parent as well. Async runtime calls are run on the thread pool and blocked on, so every
 * public method except ValidateSitting returns only after that work is done.
 */
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSession : IWebSession
    {
        /// <summary>
        /// Set once in the constructor; the derived properties below read through it on every
        /// access instead of caching values.
        /// </summary>
        private RuntimeSession CurrentRuntimeSession { get; }
        public SharedAccessLevel AccessLevel => this.CurrentSharedSession.AccessLevel;
        public BrandingPortableSession BrandingPortableSession { get; }
        public SharedSession CurrentSharedSession => this.CurrentRuntimeSession.FlowSession.SharedSession;
        public IFlowSession CurrentFlowSession => this.CurrentRuntimeSession.FlowSession;
        public Guid FlowSittingKey => this.CurrentRuntimeSession.FlowSession.SittingKey;

        public WebSession(RuntimeSession session)
        {
            this.CurrentRuntimeSession = session;
            // Built once here from the flow session; unlike the read-through properties, this
            // object is fixed for the life of the wrapper.
            this.BrandingPortableSession = new BrandingPortableSession(this.CurrentFlowSession);
        }

        public void SaveState(IPersistentStorage storage)
        {
            // Gathers the flow client, server contact, flow session and runtime session into one
            // RuntimeClientState for persisting.
            RuntimeClientState state = new RuntimeClientState((this.CurrentRuntimeSession.FlowSession.FlowClient.ToMaybe<FlowClient>()), (this.CurrentRuntimeSession.FlowSession.FlowServerContact.ToMaybe<FlowServerContact>()), (this.CurrentRuntimeSession.FlowSession.ToMaybe<IFlowSession>()), (this.CurrentRuntimeSession.ToMaybe<RuntimeSession>()));
            
            // Blocks until the async save finishes, so SaveState returns only after the storage
            // write; GetResult rethrows any failure from the save.
            Task.Run(() => state.Save(storage, this.CurrentRuntimeSession.FlowSession.FlowClient.ClientContext)).GetAwaiter().GetResult();
        }

        public async Task ValidateSitting(string sittingKey)
        {
            // new Guid throws a FormatException for a key that is not a Guid string, before any
            // validation runs.
            await this.CurrentRuntimeSession.ValidateSitting(new Guid(sittingKey)).ConfigureAwait(false);
        }

        public T Work<T>(Guid id, Func<Job, RuntimeSession, T> func)
        {
            // A null job means the session has no running job with this id; the callback still
            // runs and receives null.
            var job = GetJobOrNull(id);
            var ret = func.Invoke(job, this.CurrentRuntimeSession);
            if (job != null)
            {
                // The save runs only after the callback returns, so changes it made to the job are
                // persisted; if the callback throws, nothing is saved.
                Task.Run(() => job.SaveState()).GetAwaiter().GetResult();
                // The parent is saved only when this job has a parent and IsAtEOW is true.
                if (job.ParentJob != null && job.IsAtEOW)
                {
                    Task.Run(() => job.ParentJob.SaveState()).GetAwaiter().GetResult();
                }
            }

            return ret;
        }

        public void Work(Action<RuntimeSession> action)
        {
            action.Invoke(this.CurrentRuntimeSession);
        }

        public T Work<T>(Func<RuntimeSession, T> func)
        {
            return func.Invoke(this.CurrentRuntimeSession);
        }

        public void Work(Guid id, Action<Job> action)
        {
            // Adapts the action to the generic form with a dummy int result, so the same lookup
            // and save steps apply.
            this.Work<int>(id, (job) => { action(job); return 0; });
        }

        public T Work<T>(Guid id, Func<Job, T> func)
        {
            return this.Work<T>(id, (job, session) => { return func(job); });
        }

        public void Work(string id, Action<Job> action)
        {
            // Guid.Parse throws for a malformed id string before any job lookup.
            Work(Guid.Parse(id), action);
        }

        public T Work<T>(string id, Func<Job, T> func)
        {
            return this.Work<T>(Guid.Parse(id), func);
        }

        public T Work<T>(string id, Func<Job, RuntimeSession, T> func)
        {
            return this.Work<T>(Guid.Parse(id), func);
        }

        private Job GetJobOrNull(Guid id)
        {
            // HasRunningJob is checked first, so GetRunningJob is called only for an id the
            // session reports as running.
            if (this.CurrentRuntimeSession.HasRunningJob(id))
            {
                // The returned value is turned into a Task with AsTask and blocked on through the
                // thread pool.
                return Task.Run(() => this.CurrentRuntimeSession.GetRunningJob(id).AsTask()).GetAwaiter().GetResult();
            }
            
            return null;
        }
    }
}
