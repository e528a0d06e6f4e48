/*
 * Holds the string keys under which notification data (execution id, type, help request id) and
 * the notification bundle itself are stored.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Notification
{
    public static class NotificationViewBundleKeys
    {
        public static string ExecutionIdKey => "se.elberix.flow.NOTIFICATION_EXECUTION_ID";
        public static string NotificationTypeKey => "se.elberix.flow.NOTIFICATION_TYPE";
        public static string NotificationHelpRequestIdKey => "se.elberix.flow.NOTIFICATION_HELP_REQUEST_ID";

        public static string NotificationBundleKey = "se.elberix.flow.NOTIFICATION_BUNDLE_KEY";
    }
}
