/*
 * Holds the listen connection string and hub name that a client uses to reach its notification
 * hub.
 */
namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public static class AzureHubConstants
    {
        public const string ListenConnectionString = "Endpoint=sb://notification-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";
        public const string NotificationHubName = "Clients";
    }
}
