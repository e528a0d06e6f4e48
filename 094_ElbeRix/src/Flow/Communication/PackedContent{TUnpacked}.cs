/*
 * Typed packed content: factories fill Data by packing an object through a kit or context or by
 * taking a string, and Unpack overloads read Data back as TUnpacked.
 */
using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Communication
{
	public class PackedContent<TUnpacked> : PackedContent
		where TUnpacked : class
	{
		public static PackedContent<TUnpacked> Create(TUnpacked unpacked, IPackingKit kit)
		{
			// The cast to ICanBePacked throws if the value does not implement it.
			return new PackedContent<TUnpacked>()
			{
				Data = kit.PackAndWrite((ICanBePacked)unpacked)
			};
		}

		public static PackedContent<TUnpacked> Create(TUnpacked unpacked, PackingContext context)
		{
			return new PackedContent<TUnpacked>()
			{
				Data = context.PackAndWrite((ICanBePacked)unpacked)
			};
		}

		public static PackedContent<TUnpacked> Create(String data)
		{
			return new PackedContent<TUnpacked>()
			{
				Data = data
			};
		}

		public PackedContent() { }

		public new TUnpacked Unpack(PackingContext pc)
		{
			return base.Unpack<TUnpacked>(pc);
		}

		public new TUnpacked Unpack(IPackingKit kit)
		{
			return base.Unpack<TUnpacked>(kit);
		}

		public TUnpacked Unpack<TContext>(IPackingKit kit, TContext context)
		{
			return kit.ReadAndUnpack<TUnpacked, TContext>(Data, context);
		}

		public TUnpacked Unpack(IPackingKit kit, Action<PackingContext> contextAction)
		{
			// Builds a fresh context from the kit and pushes the kit before the callback, so the
			// callback's changes apply before reading.
			var pc = kit.CreatePackingContext();
			pc.Push(kit);
			contextAction(pc);

			return pc.ReadAndUnpack<TUnpacked>(Data);
		}
	}
}
