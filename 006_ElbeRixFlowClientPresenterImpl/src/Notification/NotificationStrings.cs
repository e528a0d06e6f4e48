/*
 * Gives the notification screen its two messages, each read from the shared translations on every
 * access.
 */
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Notification
{
    /// <summary>Notification-screen messages from the shared translations.</summary>
    public class NotificationStrings : INotificationStrings
    {
        private readonly Translations _translations;

        public NotificationStrings(Translations translations)
        {
            _translations = translations;
        }

        public string ExecutionRemovedOrArchived => _translations.ExecutionRemovedOrArchived;

        /// <summary>
        /// This message reads the notification-specific translation, not a general error text.
        /// </summary>
        public string SomethingWentWrong => _translations.NotificationSomethingWentWrong;
    }
}
