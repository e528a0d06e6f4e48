/*
 * Process-wide singleton that forwards type lookups to a pluggable INcDependencyResolver
 * registered at run time. Resolve<T> demands a registration, while Resolve<T, TDefault> falls back
 * to one cached default object per type, so the code works before any resolver is registered.
 * Callers should register the resolver before they rely on real registrations, since lookups made
 * earlier return the defaults.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.DependencyInjection
{
    public sealed class NcDependencyResolver
    {
        private NcDependencyResolver()
        {
        }

        public static NcDependencyResolver Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new NcDependencyResolver();
                    }
                }

                return instance;
            }
        }

        public void RegisterResolver(INcDependencyResolver resolver)
        {
            // Replaces any earlier resolver; later Resolve calls use the new one.
            dependencyResolver = resolver;
        }

        public T Resolve<T>()
        {
            // Throws an ArgumentException with no message when no resolver is set or T is not
            // registered.
            if (dependencyResolver == null || !dependencyResolver.IsRegistered<T>())
                throw new ArgumentException();

            return dependencyResolver.Resolve<T>();
        }

        public T Resolve<T, TDefault>() where TDefault : class, T, new()
        {
            // Instead of throwing, falls back to the shared TDefault instance.
            if (dependencyResolver == null || !dependencyResolver.IsRegistered<T>())
                return GetDefaultObject<TDefault>();

            return dependencyResolver.Resolve<T>();
        }

        public TDefault GetDefaultObject<TDefault>() where TDefault : class, new()
        {
            // The first request creates a TDefault, and every later call returns that same object.
            if (!this.defaultsObjects.ContainsKey(typeof(TDefault)))
            {
                this.defaultsObjects[typeof(TDefault)] = new TDefault();
            }

            return (TDefault)this.defaultsObjects[typeof(TDefault)];
        }

        private static readonly object syncRoot = new object();
        /// <summary>
        /// volatile so that a thread reading outside the lock sees the fully constructed instance.
        /// </summary>
        private static volatile NcDependencyResolver instance;
        private readonly Dictionary<Type, object> defaultsObjects = new Dictionary<Type, object>();

        private INcDependencyResolver dependencyResolver;
    }
}
