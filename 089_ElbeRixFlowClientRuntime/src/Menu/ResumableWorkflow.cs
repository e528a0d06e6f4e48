/*
 * Base for menu entries that pick up existing work. Display values are copied once from
 * ResumableWorkflowAttributes in the constructor. Header-derived values and job state come from
 * the subclasses on each read. Take dispatches on the concrete subclass to the matching session
 * call that picks up or resumes the job.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    using System;
    using System.Threading.Tasks;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Framework.Util;

    public abstract class ResumableWorkflow
    {
        private readonly IMenuJobStateAccessor jobStateAccessor;

        public abstract string Identifier { get; }

        public abstract ResumableWorkflowType Type { get; }

        public abstract SharedWorkflowHeader WorkflowHeader { get; }

        public abstract bool IsRunning { get; }

        public abstract IMaybe<Guid> JobId { get; }

        public abstract bool IsConsumed { get; }

        /// <summary>
        /// Copies the attribute values instead of keeping the attributes object. Title,
        /// description, flags and timestamp are fixed for the entry's lifetime because their
        /// setters are private.
        /// </summary>
        protected ResumableWorkflow(ResumableWorkflowAttributes attributes, IMenuJobStateAccessor jobStateAccessor)
        {
            this.Title = attributes.Title;
            this.Description = attributes.Description;
            this.IsStarred = attributes.IsStarred;
            this.IsImportant = attributes.IsImportant;
            this.Timestamp = attributes.TimeStamp;

            this.jobStateAccessor = jobStateAccessor;
        }

        protected IMenuJobStateAccessor JobStateAccessor => this.jobStateAccessor;

        public string Title { get; private set; }
        /// <summary>
        /// These read through the abstract WorkflowHeader on every access, so they follow whatever
        /// header the subclass returns.
        /// </summary>
        public Guid WorkflowId => this.WorkflowHeader.Identity;
        public Guid WorkflowVersion => this.WorkflowHeader.Version;
        public string Description { get; private set; }
        public string ThemeColor => this.WorkflowHeader.ThemeColor;
        public string IconString => this.WorkflowHeader.IconIdentifier;
        public bool IsStarred { get; private set; }
        public bool IsImportant { get; private set; }
        public DateTime Timestamp { get; private set; }
    }

    /// <summary>
    /// Carries computed display values from a sieve or inbox into the ResumableWorkflow
    /// constructor. The values are not validated, and description may be null, as OmnivoreInbox
    /// passes it.
    /// </summary>
    public class ResumableWorkflowAttributes
    {
        public ResumableWorkflowAttributes(string title, string description, bool isStarred, bool isImportant, DateTime timeStamp)
        {
            this.Title = title;
            this.Description = description;
            this.IsStarred = isStarred;
            this.IsImportant = isImportant;
            this.TimeStamp = timeStamp;
        }

        public string Title { get; private set; }
        public string Description { get; private set; }
        public bool IsStarred { get; private set; }
        public bool IsImportant { get; private set; }
        public DateTime TimeStamp { get; private set; }
    }

    public static class ResumableWorkflowExtensions
    {
        /// <summary>
        /// Handed-over entries are resumed by handover identity, and seed entries by workflow
        /// identity plus key. Any other subclass reaches the default case and throws
        /// NotImplementedException, so a new subclass needs its own case here.
        /// </summary>
        public static async Task<Job> Take(this ResumableWorkflow resumable, RuntimeSession session)
        {
            switch (resumable)
            {
                case ResumableHandedOverWorkflow handedOverWorkflow:
                    return await session.PickUpOrResumeHandedOverJob(handedOverWorkflow.HandoverIdentity);

                case ResumableSeedWorkflow seedWorkflow:
                    return await session.TakeOrResumeSeededJob(seedWorkflow.WorkflowIdentity, seedWorkflow.Key);

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
