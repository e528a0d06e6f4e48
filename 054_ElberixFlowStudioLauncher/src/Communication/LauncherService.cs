namespace Elberix.Flow.Studio.Launcher.Communication
{
    using Common.Communication;

    /// <summary>
    /// The launcher's service: a second start of the launcher opens the login form of this one.
    /// </summary>
    internal class LauncherService : ILauncherService
    {
        private readonly LauncherContext context;

        public LauncherService(LauncherContext context)
        {
            this.context = context;
        }

        public void LauncherOpened(StartParameters parameters)
        {
            context.OpenLoginForm(parameters);
        }
    }
}
