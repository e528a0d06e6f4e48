// Stand-in for the old Microsoft.Practices.Unity container (not served here; Unity 5 renamed its API):
// the members the REST connector (049) calls. Registrations map a type to an instance or to a class
// built through its longest constructor; the interception members are taken and change nothing.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// Resolve looks first for an override of the requested type, then a stored instance, then a
    /// type mapping, and builds the class by reflection, resolving each constructor argument
    /// recursively with the same overrides; a mapping with ContainerControlledLifetimeManager
    /// stores what it built so later resolves return it, and a later RegisterType for that type
    /// drops the stored instance.
    /// </summary>
    public interface IUnityContainer
    {
        IUnityContainer AddNewExtension<TExtension>() where TExtension : new();
        IUnityContainer RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom;
        IUnityContainer RegisterInstance(Type type, object instance, LifetimeManager lifetimeManager = null);
        object Resolve(Type type, params ResolverOverride[] overrides);
    }

    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterInstance<T>(this IUnityContainer container, T instance) => container.RegisterInstance(typeof(T), instance);

        public static T Resolve<T>(this IUnityContainer container, params ResolverOverride[] overrides) => (T)container.Resolve(typeof(T), overrides);
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        private readonly Dictionary<Type, (Type To, LifetimeManager Lifetime)> types = new Dictionary<Type, (Type, LifetimeManager)>();

        public IUnityContainer AddNewExtension<TExtension>() where TExtension : new() => this;

        public IUnityContainer RegisterType<TFrom, TTo>(LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers) where TTo : TFrom
        {
            types[typeof(TFrom)] = (typeof(TTo), lifetimeManager);
            instances.Remove(typeof(TFrom));
            return this;
        }

        public IUnityContainer RegisterInstance(Type type, object instance, LifetimeManager lifetimeManager = null)
        {
            instances[type] = instance;
            return this;
        }

        public object Resolve(Type type, params ResolverOverride[] overrides)
        {
            var over = overrides.FirstOrDefault(o => o.Type == type);
            if (over != null) return over.Value;
            if (instances.TryGetValue(type, out var instance)) return instance;
            var to = types.TryGetValue(type, out var registration) ? registration.To : type;
            if (to.IsInterface || to.IsAbstract) throw new InvalidOperationException("No registration for " + type);
            var ctor = to.GetConstructors(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).First();
            var built = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType, overrides)).ToArray());
            if (registration.Lifetime is ContainerControlledLifetimeManager) instances[type] = built;
            return built;
        }
    }

    public abstract class LifetimeManager { }
    public class ContainerControlledLifetimeManager : LifetimeManager { }
    public class TransientLifetimeManager : LifetimeManager { }

    public abstract class ResolverOverride
    {
        public Type Type { get; protected set; }
        public object Value { get; protected set; }
    }

    public class DependencyOverride<T> : ResolverOverride
    {
        public DependencyOverride(T value) { Type = typeof(T); Value = value; }
    }

    public abstract class InjectionMember { }
}

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    public class Interception { }
    public class PolicyInjectionBehavior { }
    public class InterfaceInterceptor { }
    public class InterceptionBehavior<T> : InjectionMember { }
    public class Interceptor<T> : InjectionMember { }
}
