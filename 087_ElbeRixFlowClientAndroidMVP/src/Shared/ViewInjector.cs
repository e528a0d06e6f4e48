/*
 * Global injector access point. It returns a shared throwing UnassignedViewInjector until
 * assigned, and assigning null restores that fallback.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared {
    public static class ViewInjector {
        private static IViewInjector _instance;

        public static IViewInjector Instance {
            get => _instance ?? Default;
            set => _instance = value;
        }

        private static readonly UnassignedViewInjector Default = new UnassignedViewInjector();
    }
}
