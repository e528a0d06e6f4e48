/*
 * Global access point for the view injector; reads fall back to the throwing placeholder while
 * none, or null, has been set.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public static class ViewInjector
    {
        private static IViewInjector _instance;

        public static IViewInjector Instance
        {
            get => _instance ?? Default;
            set => _instance = value;
        }

        private static readonly UnassignedViewInjector Default = new UnassignedViewInjector();
    }
}
