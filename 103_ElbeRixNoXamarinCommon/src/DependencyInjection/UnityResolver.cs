using Unity;
using Unity.Injection;
using Unity.Lifetime;
using ElbeRix.Framework.DependencyInjection;
using System;
using System.Linq;
using System.Management.Instrumentation;

namespace ElbeRix.NoXamarinCommon.DependencyInjection
{

    //normal UnityResolver.resolve() results in an "Exception of type 'System.Exception' was thrown."
    //this behaviour takes a long time, so we wrote our own Resolve
    public sealed class UnityResolver : INcDependencyResolver
    {

        /// <summary>
        /// Unity container reference
        /// </summary>
        static UnityContainer unityContainer = null;


        /// <summary>
        /// our Singleton
        /// </summary>
        public static UnityResolver Instance { get { return instance; } }

        /// <summary>
        /// private constructor do not use Unity Resolver
        /// </summary>
        private UnityResolver() { }

        /// <summary>
        /// singleton
        /// </summary>
        static readonly UnityResolver instance = new UnityResolver();

        /// <summary>
        /// Singleton object for unity container
        /// Create new if empty.
        /// </summary>
        public static UnityContainer Container
        {
            get { return unityContainer != null ? unityContainer : unityContainer = new UnityContainer(); }
        }

        /// <summary>
        /// resolves an object
        /// </summary>
        /// <typeparam name="T">object to resolve</typeparam>
        /// <returns>resolved object</returns>
        public T Resolve<T>()
        {
            // Fails early with the unregistered type in the message, instead of letting Unity try
            // to build the type itself.
            if (!Container.IsRegistered<T>())
            {
                //i took normal exception but this is more targed 
                throw new InstanceNotFoundException(String.Format("Type {0} was not registered",typeof(T)));
            }

            //normal resolve call
            return Container.Resolve<T>();
        }

        public bool IsRegistered<T>()
        {
            return Container.IsRegistered<T>();
        }

        /// <summary>
        /// registers an Interface with a Class
        /// </summary>
        /// <typeparam name="TType">Class with Interface implemenation</typeparam>
        /// <typeparam name="TInterface">Interface</typeparam>
        public void RegisterTypePerThread<TType, TInterface>() where TType : class, TInterface, new() where TInterface : class
        {
            // The factory calls new TType() directly, so the container injects nothing into
            // TType's constructor or properties. Each thread gets its own instance.
            Container.RegisterType<TInterface>(new PerThreadLifetimeManager(), new InjectionFactory(c => new TType()));
        }

        /// <summary>
        /// registers an Interface with a Class
        /// </summary>
        /// <typeparam name="TType">Class with Interface implemenation</typeparam>
        /// <typeparam name="TInterface">Interface</typeparam>
        public void RegisterTypPerCallContex<TType, TInterface>() where TType : class, TInterface, new() where TInterface : class
        {
            // There is one instance per logical call context. It is released through
            // ClearPerCallContexRegisterTypes.
            Container.RegisterType<TInterface>(new PerCallContexLifetimeManager(), new InjectionFactory(c => new TType()));
        }

        /// <summary>
        /// Register a Type as singleton. This means it exists only once durring program execution
        /// </summary>
        /// <typeparam name="TType">Class with Interface implemenation</typeparam>
        /// <typeparam name="TInterface">Interface</typeparam>
        public void RegisterTypeAsSingleton<TType, TInterface>()
            where TType : class, TInterface, new()
            where TInterface : class
        {
            // ContainerControlledLifetimeManager keeps the first created instance for the lifetime
            // of the container.
            Container.RegisterType<TInterface>(new ContainerControlledLifetimeManager(), new InjectionFactory(c => new TType()));
        }

        /// <summary>
        /// Clears all per thread registers
        /// </summary>
        public static void ClearPerThreadRegisterTypes()
        {
            ClearRegisterTypes(typeof(PerThreadLifetimeManager));
        }


        /// <summary>
        /// Clears all Per Call
        /// </summary>
        public static void ClearPerCallContexRegisterTypes()
        {
            ClearRegisterTypes(typeof(PerCallContexLifetimeManager));
        }

        /// <summary>
        /// Only managers of exactly this type match; subclasses are not cleared. Only the value
        /// visible to the current thread or call context is removed.
        /// </summary>
        private static void ClearRegisterTypes(Type lifetimeManagerType)
        {
            //get all registrations with the given lifetime manager type
            var registrations = Container.Registrations.Where(r => r.LifetimeManager?.GetType() == lifetimeManagerType);

            // Resolve creates an instance if none is stored yet, so that one is also disposed at
            // once. Dispose comes before RemoveValue because the instance is unreachable once the
            // value is removed.
            foreach (var r in registrations)
            {
                //resolves instance (we need that to dispose)
                object staticInstance = Container.Resolve(r.RegisteredType);

                //disposes instance
                if (staticInstance is IDisposable)
                {
                    (staticInstance as IDisposable).Dispose();
                }

                //removes stored instances
                r.LifetimeManager.RemoveValue();
            }
        }

    }
}
