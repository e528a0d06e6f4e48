/*
 * Keeps one static dependency resolver, fixed by the first SetResolver call given a non-null
 * value, and resolves services through it.
 */
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Flow.Installer.Factories
{
    public static class InstallServicesFactory
    {
        private static NcDependencyResolver Resolver;

        public static void SetResolver(NcDependencyResolver resolver)
        {
            if (Resolver == null)
            { Resolver = resolver; }
        }

        public static T GetService<T>()
        {
            return Resolver.Resolve<T>();
        }
    }
}
