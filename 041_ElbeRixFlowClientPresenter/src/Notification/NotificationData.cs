/*
 * An immutable value describing a push notification: the execution it concerns, its type and an
 * optional help request id. Empty is the all-blank value that the parser hands back when the type
 * is invalid.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public readonly struct NotificationData
    {
        public NotificationData(System.Guid executionId, NotificationType type, string helpRequestId)
        {
            ExecutionId = executionId;
            NotificationType = type;
            HelpRequestId = helpRequestId;
        }

        public static NotificationData Empty => new NotificationData(System.Guid.Empty, NotificationType.Invalid, string.Empty);

        public System.Guid ExecutionId { get; }

        public NotificationType NotificationType { get; }
        
        public string HelpRequestId { get; }

        /// <summary>
        /// Guid.Empty counts as no execution, which is also what a failed Guid parse produces.
        /// </summary>
        public bool HasExecutionId()
        {
            return ExecutionId != System.Guid.Empty;
        }
        
        /// <summary>
        /// A null id and an empty id both mean there is no help request.
        /// </summary>
        public bool HasHelpRequest()
        {
            return !string.IsNullOrEmpty(HelpRequestId);
        }

        /// <summary>
        /// Compares all three fields; the id strings compare by value, ordinal and case-sensitive.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is NotificationData other)
            {
                return other.ExecutionId == ExecutionId &&
                       other.NotificationType == NotificationType &&
                       other.HelpRequestId == HelpRequestId;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return HashHelper.CombineHashCodes(ExecutionId.GetHashCode(), NotificationType.GetHashCode(),
                HelpRequestId.GetHashCode());
        }
    }
}
