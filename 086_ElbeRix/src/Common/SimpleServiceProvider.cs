/*
 * Maps each exact type to one registered instance under a lock; GetService returns null for any
 * type never registered.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Common
{
	public class SimpleServiceProvider : IServiceProvider
	{
		private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		private readonly object instancesSync = new object();

		public object GetService(Type serviceType)
		{
			lock (instancesSync)
			{
				object instance;
				if (!instances.TryGetValue(serviceType, out instance))
					instance = null;
				return instance;
			}
		}

		/// <summary>
		/// The instance is keyed by T itself, so a later registration for the same T replaces the
		/// earlier one.
		/// </summary>
		public void RegisterInstance<T>(object instance)
		{
			if (!(instance is T))
				throw new ArgumentException("instance");

			lock (instancesSync)
				instances[typeof (T)] = instance;
		}
	}
}
