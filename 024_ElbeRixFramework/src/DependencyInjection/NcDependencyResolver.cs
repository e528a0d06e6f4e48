/*
 * Process-wide entry point for service lookup that delegates to the INcDependencyResolver most
 * recently passed to RegisterResolver. Resolve<T> requires both a resolver and a registration.
 * Resolve<T, TDefault> falls back to a cached default instance, so callers such as NcResolver work
 * before or without any registration.
 */
using System;
using System.Collections.Concurrent;

namespace ElbeRix.Framework.DependencyInjection
{
	public sealed class NcDependencyResolver
	{
		private INcDependencyResolver dependencyResolver;

		private static volatile NcDependencyResolver instance;
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Holds one default instance per TDefault type, shared by every caller that falls back to
		/// it.
		/// </summary>
		private readonly ConcurrentDictionary<Type, object> defaultsObjects = new ConcurrentDictionary<Type, object>();

		// Singleton with lazy instantiation.
		// Locking only the first time keeps later access cheap.
		private NcDependencyResolver()
		{

		}

		public static NcDependencyResolver Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new NcDependencyResolver();
						}
					}
				}
				return instance;
			}
		}

		public INcDependencyResolver DependencyResolver => dependencyResolver;

		public void RegisterResolver(INcDependencyResolver resolver)
		{
			// Replaces any earlier resolver, and later lookups go to the new one.
			dependencyResolver = resolver;
		}

		public T Resolve<T>()
		{
			if (dependencyResolver == null)
			{
				// Both failures throw ArgumentException without a message, so the caller cannot
				// tell the two cases apart.
				throw new ArgumentException();
			}

			if (!dependencyResolver.IsRegistered<T>())
			{
				throw new ArgumentException();
			}

			return dependencyResolver.Resolve<T>();
		}

		public T Resolve<T, TDefault>() where TDefault : class, T, new()
		{
			if (dependencyResolver == null || !dependencyResolver.IsRegistered<T>())
			{
				return GetDefaultObject<TDefault>();
			}

			return dependencyResolver.Resolve<T>();
		}

		public TDefault GetDefaultObject<TDefault>() where TDefault : class, new()
		{
			// Concurrent first calls may each run the factory, but all of them receive the single
			// stored instance.
			return (TDefault)defaultsObjects.GetOrAdd(typeof(TDefault), _ => new TDefault());
		}
	}
}
