/*
 * Wraps a serialized string and turns it back into an object by passing it to either a packing
 * context or a packing kit.
 */
using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Communication
{
	public class PackedContent
	{
		public PackedContent(String data)
		{
			Data = data;
		}

		public TUnpacked Unpack<TUnpacked>(PackingContext pc)
			where TUnpacked : class
		{
			return pc.ReadAndUnpack<TUnpacked>(Data);
		}

		public TUnpacked Unpack<TUnpacked>(IPackingKit kit)
			where TUnpacked : class
		{
			return kit.ReadAndUnpack<TUnpacked>(Data);
		}

		/// <summary>
		/// Parameterless constructor leaves Data null.
		/// </summary>
		public PackedContent() { }

		/// <summary>
		/// Obtains or provides packed, serialized data
		/// </summary>
		public String Data { get; set; }
	}
}
