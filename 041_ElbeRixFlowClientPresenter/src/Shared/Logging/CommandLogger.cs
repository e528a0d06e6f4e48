/*
 * Gives global access to the current command logger.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Logging
{
    public static class CommandLogger
    {
        private static ICommandLogger _instance;

        public static ICommandLogger Instance
        {
            // When no logger is set, or it is set back to null, the shared default logger is used.
            get => _instance ?? Default;
            set => _instance = value;
        }

        private static readonly ICommandLogger Default = new DefaultCommandLogger();
    }
}
