/*
 * Maps the numeric text "0" to HandOverJob and "1" to HelpRequest; null, non-numeric text and any
 * other number give Invalid. int.TryParse also accepts forms like " 1" or "+1".
 */
namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public static class NotificationTypeParser
    {
        public static NotificationType Parse(string value)
        {
            if (int.TryParse(value, out var parsedInt))
            {
                switch (parsedInt)
                {
                    case 0:
                        return NotificationType.HandOverJob;
                    case 1:
                        return NotificationType.HelpRequest;
                }
            }

            return NotificationType.Invalid;
        }
    }
}
