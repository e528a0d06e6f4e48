/*
 * Rebuilds objects from PackingContainer data. It resolves each item's target type through the
 * context's type resolver, then invokes either a constructor or an Unpack method that takes the
 * container and the PackingContext. Each batch runs inside its own queue on the context: PushQueue
 * is called before the first item, and ExecuteQueue then PopQueue once enumeration ends. The
 * overloads that take a context value also push it onto the PackingContext for the duration of the
 * unpacking.
 */
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Framework.Serialization
{
    public static class Unpacker
    {
        public static IEnumerable<TUnpacked> UnpackMany<TUnpacked, TContext>(this PackedList packed, PackingContext packingContext, TContext context) where TUnpacked : class
        {
            if (packed == null)
                return null;

            try
            {
                packingContext.Push(context);
                // ToArray forces the lazy sequence to finish, running its queue, while the context
                // is still pushed. Returning the sequence unmaterialised would pop the context
                // before any item is unpacked.
                return UnpackMany<TUnpacked>(packed.Value<PackingContainer>(), packingContext).ToArray();
            }
            finally
            {
                packingContext.Pop<TContext>();
            }
        }
        public static IEnumerable<TUnpacked> UnpackMany<TUnpacked>(this PackedList packed, PackingContext packingContext) where TUnpacked : class
        {
            // Null gives null here, whereas the IEnumerable overload gives an empty sequence.
            if (packed == null)
                return null;

            return UnpackMany<TUnpacked>(packed.Value<PackingContainer>(), packingContext);
        }

        public static IEnumerable<TUnpacked> UnpackMany<TUnpacked>(this IEnumerable<PackingContainer> packed, PackingContext packingContext) where TUnpacked : class
        {
            // Because this is an iterator, nothing below runs until enumeration; a null source
            // ends before PushQueue, so no queue is pushed or popped.
            if (packed == null)
                yield break;

            packingContext.PushQueue();
            try
            {
                var packedArray = packed.ToArray();

                if (!packedArray.Any())
                    yield break;

                foreach (var packedItem in packedArray)
                {
                    var unpackedType = packingContext.TypeResolver.ResolveUnpackedType(packedItem);
                    if (unpackedType == null)
                        throw new ProgrammerSanityException("Type resolver was unable to resolve unpacked type for '" + packedItem.GetType().Name + "'");

                    // Items are unpacked lazily, one per MoveNext, in source order.
                    yield return CreateUnpacked<TUnpacked>(unpackedType, packedItem, packingContext);
                }
            }
            finally
            {
                // Runs when enumeration completes, throws, or is disposed early as First does, so
                // the queue is executed and popped even for an empty batch.
                packingContext.ExecuteQueue();
                packingContext.PopQueue();
            }
        }

        private static TUnpacked CreateUnpacked<TUnpacked>(Type type, PackingContainer packed, PackingContext packingContext) where TUnpacked : class
        {
            // this will yield the first ctor that matches the parameter types!!!
            TUnpacked unpacked = CreateUsingUnpackingConstructorOrNull<TUnpacked>(type, packed, packingContext);

            // A matching constructor wins; the Unpack method is tried only when no constructor
            // matches.
            if (unpacked == null)
                unpacked = CreateUsingUnpackingMethodOrNull<TUnpacked>(type, packed, packingContext);

            if (unpacked == null)
                throw new ProgrammerSanityException("No unpack method or unpacking constructor found.");

            return unpacked;
        }

        private static TUnpacked CreateUsingUnpackingConstructorOrNull<TUnpacked>(Type type, PackingContainer packed, PackingContext packingContext) where TUnpacked : class
        {
            // DeclaredConstructors includes non-public constructors, and reflection order is not
            // fixed, so when several two-parameter constructors match, which one is chosen is
            // unspecified.
            var ctor = type.GetTypeInfo().DeclaredConstructors
              .Select(c => new
              {
                  ConstuctorInfo = c,
                  Parameters = c.GetParameters()
              })
              .FirstOrDefault(
                        c =>
                          c.Parameters.Length == 2
                        && c.Parameters.First().ParameterType.IsInstanceOrSubclassOf(typeof(PackingContainer))
                        && c.Parameters.Skip(1).First().ParameterType.IsInstanceOrSubclassOf(typeof(PackingContext))
                    );

            if (ctor == null)
                return null;

            // The cast throws InvalidCastException if the resolved type is not a TUnpacked.
            return (TUnpacked)ctor.ConstuctorInfo.Invoke(new object[] { packed, packingContext });
        }

        private static TUnpacked CreateUsingUnpackingMethodOrNull<TUnpacked>(Type type, PackingContainer packed, PackingContext packingContext) where TUnpacked : class
        {
            var unpackMethod = type.GetTypeInfo()
              .DeclaredMethods
              .FirstOrDefault(
                        m =>
                          m.Name == "Unpack"
                        && m.GetParameters().Length == 2
                        && m.GetParameters().First().ParameterType.IsInstanceOrSubclassOf(typeof(PackingContainer))
                        && m.GetParameters().Skip(1).First().ParameterType.IsInstanceOrSubclassOf(typeof(PackingContext))
                    );

            if (unpackMethod == null)
            {
                Debugger.Break();
                return null;
            }

            // With a null target, only a static Unpack can be invoked; an instance method would
            // throw TargetException.
            return (TUnpacked)unpackMethod.Invoke(null, new object[] { packed, packingContext });
        }

        public static TUnpacked Unpack<TUnpacked>(this PackingContainer packed, PackingContext packingContext) where TUnpacked : class
        {
            if (packed == null)
                return null;

            // First takes the single item and disposes the iterator, which executes and pops its
            // queue.
            return UnpackMany<TUnpacked>(Enumerable.Repeat(packed, 1), packingContext).First();
        }

        public static TUnpacked Unpack<TUnpacked, TContext>(this PackingContainer packed, PackingContext packingContext, TContext context) where TUnpacked : class
        {
            if (packed == null)
                return null;
            // The context is visible to constructors and Unpack methods during the call and is
            // popped afterwards.
            packingContext.Push(context);
            var unpacked = Unpack<TUnpacked>(packed, packingContext);
            packingContext.Pop<TContext>();
            return unpacked;
        }

        public static Dictionary<string, TUnpacked> UnpackDictionary<TUnpacked>(this PackedDictionary packed, PackingContext packingContext) where TUnpacked : class
        {
            if (packed == null)
                return null;

            var pairs = packed.ToArray();
            // UnpackMany yields one result per pair, in order, so index i maps each result back to
            // pairs[i].Key; a duplicate key makes ToDictionary throw.
            return UnpackMany<TUnpacked>(pairs.Select(p => p.Value), packingContext)
              .Select((u, i) => new { Key = pairs[i].Key, Unpacked = u })
              .ToDictionary(x => x.Key, x => x.Unpacked);
        }
    }
}
