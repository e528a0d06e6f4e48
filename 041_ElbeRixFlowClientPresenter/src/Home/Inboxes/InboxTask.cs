/*
 * Snapshot of one inbox task. Its flags, texts, timestamp, colour and consumed state are read from
 * the querist once, in the constructor, so later changes at the source do not show here. Only
 * IsPaused asks the querist again on every access, reporting whether a job id exists for the task.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes
{
    using Flow.Client.Presenter;
    using ElbeRix.Framework.Util;
    using System;

    public class InboxTask
    {
        /// <summary>
        /// Kept after construction only for IsPaused.
        /// </summary>
        private readonly IHomeViewQuerist _querist;

        public InboxTask(IHomeViewQuerist querist, InboxId inboxId, InboxTaskId taskId)
        {
            _querist = querist;
            InboxId = inboxId;
            InboxTaskId = taskId;
            IsStarred = _querist.IsInboxTaskStarred(InboxId, InboxTaskId);
            IsImportant = _querist.IsInboxTaskImportant(InboxId, InboxTaskId);
            Icon = _querist.IconStringOfInboxTask(InboxId, InboxTaskId);
            Title = _querist.TitleOfInboxTask(InboxId, InboxTaskId);
            Description = _querist.DescriptionOfInboxTask(InboxId, InboxTaskId);
            TimeStamp = _querist.TimeStampOfInboxTask(InboxId, InboxTaskId);
            ColorCode = _querist.ThemeColorOfInboxTask(InboxId, InboxTaskId);
            Consumed = _querist.IsInboxItemConsumed(InboxId, InboxTaskId);
        }

        public bool IsPaused => _querist.JobIdOfStartedInboxTask(InboxId, InboxTaskId).IsSome();

        public InboxId InboxId { get; }

        public InboxTaskId InboxTaskId { get; }

        public bool IsStarred { get; }

        public bool IsImportant { get; }

        public string Icon { get; }

        public string Title { get; }

        public string Description { get; }

        public DateTime TimeStamp { get; }

        public string ColorCode { get; }

        public override string ToString()
        {
            // Shows only the task id and the two flags that the starred and important sort modes
            // use.
            return $"InboxTask(Id = {InboxTaskId}, IsStarred = {IsStarred}, IsImportant = {IsImportant})";
        }

        public bool Consumed { get; }
    }
}
