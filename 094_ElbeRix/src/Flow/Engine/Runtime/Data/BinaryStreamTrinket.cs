/*
 * Wraps a stored binary blob as a simple value. It holds a Treasure handle plus the ITreasurer
 * that can open it, and reads the content only on demand through that treasurer. The treasure
 * identity serves as both native value and sort key. Packing stores only the packed Treasure, and
 * unpacking takes the treasurer back from the packing context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.Server;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class BinaryStreamTrinket : SimpleTrinket, ICanBePacked
	{
		ITreasurer treasurer;
		Treasure treasure;

		private BinaryStreamTrinket( Treasure treasure, ITreasurer treasurer )
		{
			Treasure = treasure;
			Treasurer = treasurer;
		}

		public static BinaryStreamTrinket FromTreasure( Treasure treasure, ITreasurer treasurer )
		{
			return new BinaryStreamTrinket( treasure, treasurer );
		}

		public override IEnumerable<Treasure> FindTreasures()
		{
			yield return Treasure;
		}

		public ITreasurer Treasurer
		{
			get { return treasurer; }
			set { treasurer = value; }
		}

		public Treasure Treasure
		{
			get { return treasure; }
			set { treasure = value; }
		}

		public override int CompareTo( object obj )
		{
			// obj must be another BinaryStreamTrinket, and values order by treasure identity, not
			// by content.
			return Treasure.Identity.CompareTo( ( (BinaryStreamTrinket)obj ).Treasure.Identity );
		}

		public override object ToNativeType()
		{
			return Treasure.Identity;
		}

		/// <summary>
		/// Opens a fresh stream and copies all of it into memory, disposing both streams before the
		/// array is returned.
		/// </summary>
		public byte[] ToByteArray()
		{
			using (var stream = Treasurer.OpenTreasure( Treasure ))
			using (var memStream = new MemoryStream())
			{
				stream.CopyTo( memStream );
				return memStream.ToArray();
			}
		}

		/// <summary>
		/// Each call opens a new stream, which the caller must dispose.
		/// </summary>
		public Stream Read()
		{
			return Treasurer.OpenTreasure( Treasure );
		}

		#region ICanBePacked Members

		public PackingContainer Pack( PackingContext context )
		{
			return new PackedBinaryStreamTrinket {
				Treasure = context.Pack( Treasure ),
			};
		}

		/// <summary>
		/// Unpacking needs an ITreasurer available from the context through Peek; otherwise the
		/// restored trinket has no way to open its content.
		/// </summary>
		public BinaryStreamTrinket(PackedBinaryStreamTrinket packed, PackingContext context)
			: this( context.Unpack<Treasure>( packed.Treasure ), context.Peek<ITreasurer>() )
		{
		}

		#endregion
	}
}
