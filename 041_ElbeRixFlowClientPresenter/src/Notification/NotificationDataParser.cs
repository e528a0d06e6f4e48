/*
 * Builds NotificationData from three raw strings and reports whether the result is usable.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public static class NotificationDataParser
    {
        public static bool TryParse(string executionIdString, string notificationTypeString, string helpRequestIdString, out NotificationData notification)
        {
            var parsedType = NotificationTypeParser.Parse(notificationTypeString);
            if (parsedType == NotificationType.Invalid)
            {
                notification = NotificationData.Empty;
                return false;
            }

            // An unparsable or null id leaves guid as Guid.Empty instead of failing here. The
            // check below rejects that only for HandOverJob.
            Guid.TryParse(executionIdString, out var guid);
            var helpRequestId = !string.IsNullOrEmpty(helpRequestIdString) ? helpRequestIdString : string.Empty;
            
            notification = new NotificationData(guid, parsedType, helpRequestId);
            // For example, type "0" with id "abc" returns false, yet notification is still filled
            // in, with an empty execution id.
            return (notification.NotificationType == NotificationType.HelpRequest && notification.HasHelpRequest()) ||
                   (notification.NotificationType == NotificationType.HandOverJob && notification.HasExecutionId());
        }        
    }
}
