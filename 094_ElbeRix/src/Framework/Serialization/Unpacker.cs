using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using ElbeRix.Framework.Util;

namespace ElbeRix.Framework.Serialization
{
	public static class Unpacker
	{
		public static IEnumerable<TUnpacked> UnpackMany<TUnpacked, TContext>(PackedList packed, PackingContext packingContext, TContext context) where TUnpacked : class
		{
			if (packed == null)
				return null;

			try
			{
				// Ok, this looks like a complicated double-registration of the context data, but it is not.
				// since UnpackMany produces an enumerable and not an explicit list, unpacking of objects
				// will happen *later*, outside of this unpacking session. Especially not deidcate to this
				// scope, where the necessary data is being present.
				// This construct, althrough seemingly a bit redundant, ensures each unpacked list has their unpacking
				// context level while unpacking. And that works.
				packingContext.Push(context);
				// ToArray forces every element to unpack now, while the context pushed above is
				// still on the stack; a lazy result would run after the pop below.
				return UnpackMany<TUnpacked>(packed.Value<PackingContainer>(), packingContext).ToArray();
			}
			finally
			{
				// Runs even if unpacking throws, so the context stack stays balanced for the
				// caller.
				packingContext.Pop<TContext>();
			}
		}

		public static IEnumerable<TUnpacked> UnpackMany<TUnpacked>(PackedList packed, PackingContext packingContext) where TUnpacked : class
		{
			if (packed == null)
				return null;
			return UnpackMany<TUnpacked>(packed.Value<PackingContainer>(), packingContext);
		}

		/// <summary>
		/// An iterator: nothing, not even PushQueue, happens until the result is enumerated, and
		/// the queue is executed and popped only when enumeration finishes or the enumerator is
		/// disposed.
		/// </summary>
		public static IEnumerable<TUnpacked> UnpackMany<TUnpacked>(IEnumerable<PackingContainer> packed, PackingContext packingContext) where TUnpacked : class
		{
			if (packed == null)
				yield break;

			// First things first: Allow nested operations on the packing context by queuing
			// referenced objects.
			packingContext.PushQueue();

			try
			{
				// Decode all that I have.
				var fetchedPacked = packed.ToArray();

				// Don't even bother if I have nothing to do at all.
				if (!fetchedPacked.Any())
				{
					// Leaving here still runs the finally block, so the queue pushed above is
					// executed and popped on empty input too.
					yield break;
				}

				// Unpack the objects.
				foreach (var p in fetchedPacked)
				{
					// Resolve unpacked type
					var type = packingContext.TypeResolver.ResolveUnpackedType(p);
					// The message names the first element's container type, not necessarily the
					// one that failed.
					if (type == null)
						throw new ProgrammerSanityException($"Type resolver was unable to resolve unpacked type for '{fetchedPacked.First().GetType().Name}'");
					// Create an return the unpacked "thing"
					yield return CreateUnpacked<TUnpacked>(type, p, packingContext);
				}
			}
			finally
			{
				// We are applying dirty tricks.
				// This is part of the nested operation hack
				// Granted, the purpose of it is far from obvious.
				packingContext.ExecuteQueue();
				// Queued work runs before the queue level is removed, so references queued during
				// this pass are resolved within it.
				packingContext.PopQueue();
			}
		}

		/// <summary>
		/// An unpacking constructor is preferred; a static Unpack method is tried only when no such
		/// constructor exists.
		/// </summary>
		private static TUnpacked CreateUnpacked<TUnpacked>(Type type, PackingContainer packed, PackingContext packingContext) where TUnpacked : class
		{
			var unpacked =
				CreateUsingUnpackingConstructorOrNull<TUnpacked>(type, packed, packingContext) ??
				CreateUsingUnpackingMethodOrNull<TUnpacked>(type, packed, packingContext);

			return unpacked ?? throw new ProgrammerSanityException("No unpack method or unpacking constructor found.");
		}

		private static TUnpacked CreateUsingUnpackingConstructorOrNull<TUnpacked>(Type type, PackingContainer packed, PackingContext packingContext) where TUnpacked : class
		{
			// Matches a declared constructor of exactly two parameters: a PackingContainer (or
			// subclass) first, a PackingContext (or subclass) second.
			var packingConstructor =
				type.GetTypeInfo().DeclaredConstructors
					.Select(c => new { ConstuctorInfo = c, Parameters = c.GetParameters() })
					.FirstOrDefault(c => c.Parameters.Length == 2 && c.Parameters.First().ParameterType.IsInstanceOrSublassOf(typeof(PackingContainer)) && c.Parameters.Skip(1).First().ParameterType.IsInstanceOrSublassOf(typeof(PackingContext)));
			// A constructor result that is not a TUnpacked throws an InvalidCastException here
			// rather than falling through to the method lookup.
			return packingConstructor == null ? null : (TUnpacked)packingConstructor.ConstuctorInfo.Invoke(new object[] { packed, packingContext });
		}

		private static TUnpacked CreateUsingUnpackingMethodOrNull<TUnpacked>(Type type, PackingContainer packed, PackingContext packingContext) where TUnpacked : class
		{
			// Looks for a declared method named Unpack with the same two-parameter shape; it is
			// invoked with a null target, so it must be static.
			var packingMethod = 
				type.GetTypeInfo().DeclaredMethods
					.FirstOrDefault(m => m.Name == "Unpack" && m.GetParameters().Length == 2 && m.GetParameters().First().ParameterType.IsInstanceOrSublassOf(typeof(PackingContainer)) && m.GetParameters().Skip(1).First().ParameterType.IsInstanceOrSublassOf(typeof(PackingContext)));
			if (packingMethod == null)
			{
				// oh noez, someone is using this unpacker error-prone!
				Debugger.Break();
				// Returning null makes CreateUnpacked throw its ProgrammerSanityException.
				return null;
			}

			var unpacked = packingMethod.Invoke(null, new object[] { packed, packingContext });

			return (TUnpacked)unpacked;
		}

		public static TUnpacked Unpack<TUnpacked>(PackingContainer packed, PackingContext packingContext) where TUnpacked : class
		{
			if (packed == null)
				return null;

			// First() enumerates the iterator only once, so its finally runs when First() disposes
			// the enumerator.
			return UnpackMany<TUnpacked>(Enumerable.Repeat(packed, 1), packingContext).First();
		}

		public static TUnpacked Unpack<TUnpacked, TContext>(PackingContainer packed, PackingContext packingContext, TContext context) where TUnpacked : class
		{
			if (packed == null)
				return null;

			// Unlike the UnpackMany overload, Pop is not in a finally, so an exception while
			// unpacking leaves the context pushed.
			packingContext.Push(context);
			
			var ret = Unpack<TUnpacked>(packed, packingContext);

			packingContext.Pop<TContext>();
			
			return ret;
		}

		public static Dictionary<string, TUnpacked> UnpackDictionary<TUnpacked>(PackedDictionary packed, PackingContext packingContext) where TUnpacked : class
		{
			if (packed == null)
				return null;

			var pairs = packed.ToArray();

			var unpacked =
				UnpackMany<TUnpacked>(
					pairs.Select(p => p.Value),
					packingContext
				);

			// Keys pair with results by position, relying on UnpackMany yielding exactly one
			// result per input in input order; a duplicate key makes ToDictionary throw.
			return
				unpacked
					.Select((u, i) => new { Key = pairs[i].Key, Unpacked = u })
					.ToDictionary(x => x.Key, x => x.Unpacked);
		}
	}
}
