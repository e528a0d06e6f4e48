/*
 * Holds binary content in memory and moves it either inline as Base64 or beside the serialized
 * form under a Guid. A zero StreamId means inline. TurnOffBinaryToStringConvertion assigns a new
 * Guid, after which DataBase64 serializes as empty and GetBinaryData puts the bytes into a shared
 * dictionary. On the receiving side, SetBinaryData looks the Guid up, restores Data and clears
 * StreamId.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.IO;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	[XmlInclude( typeof( TextStreamTrinket ) )]
	[JsonObject( MemberSerialization.OptIn )]
	public class BufferedBinaryStreamTrinket : BinaryStreamTrinket
	{
		[JsonProperty( "StreamId" )]
		public Guid StreamId { get; set; }

		[ XmlIgnore ]
		public byte[] Data { get; set; }

		[ JsonProperty( "DataBase64" ) ]
		[ XmlElement( "Data" ) ]
		public string DataBase64
		{
			get
			{
				if ( StreamId != Guid.Empty )
				{
					return string.Empty;
				}
				return Convert.ToBase64String( Data );
			}
			// Deserializing the empty text written for an out-of-band stream yields an empty array
			// until SetBinaryData restores the bytes.
			set { Data = Convert.FromBase64String( value ); }
		}

		public BufferedBinaryStreamTrinket()
		{
			Data = new byte[ 0 ];
			StreamId = Guid.Empty;
		}

		public BufferedBinaryStreamTrinket( byte[] data )
		{
            if (data == null)
               throw new ArgumentNullException(BufferedBinaryStreamTrinket.BINARY_DATA);
			Data = data;
			StreamId = Guid.Empty;
		}

		public override Stream GetStream()
		{
			return new MemoryStream( Data );
		}

		public override object ToNativeType()
		{
			return Data;
		}

		public override bool Equals( object obj )
		{
			var bufferedBinaryStreamTrinket = obj as BufferedBinaryStreamTrinket;
			// StreamId is not compared, so inline and out-of-band copies with the same bytes, name
			// and MIME type are equal.
			return bufferedBinaryStreamTrinket != null && Data.Length == bufferedBinaryStreamTrinket.Data.Length && Data.SequenceEqual( bufferedBinaryStreamTrinket.Data ) && FileName == bufferedBinaryStreamTrinket.FileName && MimeType == bufferedBinaryStreamTrinket.MimeType;
		}

		public override int GetHashCode()
		{
			// The hash XOR-folds at most 32 bytes into 0..255. For example, bytes 1, 2 and 3 give
			// 1^2^3 = 0, and an empty array also gives 0.
			if( Data == null )
			{
				return base.GetHashCode();
			}
			//Take the first 32 (or less) bytes and fold them into a hash.
			return Data.Take( Math.Min( Data.Count(), 32 ) ).Aggregate( ( byte )0, ( x, y ) => ( byte )( x ^ y ) );
		}

		public override int CompareTo( object obj )
		{
			if ( obj is BufferedBinaryStreamTrinket )
			{
				return Trinket.CompareTo( Data, ( obj as BufferedBinaryStreamTrinket ).Data );
			}
			else if ( obj is System.Collections.Generic.IEnumerable<byte> )
			{
				return Trinket.CompareTo( Data, obj as System.Collections.Generic.IEnumerable<byte> );
			}
			else if ( obj == null )
			{
				// A null argument is compared as an empty array, so it ranks below any non-empty
				// data and equals empty data.
				return CompareTo( new BufferedBinaryStreamTrinket() );
			}
			// The base here is BinaryStreamTrinket, whose CompareTo throws NotSupportedException
			// for any other argument type.
			return base.CompareTo( obj );
		}

		public override void TurnOffBinaryToStringConvertion()
		{
			StreamId = Guid.NewGuid();
		}

		public override void GetBinaryData( System.Collections.Generic.Dictionary<Guid, byte[]> binaryData )
		{
			if( StreamId == Guid.Empty )
				return;

			if( binaryData == null )
				return;

			// Dictionary.Add throws if this StreamId is already present, so each trinket can be
			// collected into a given dictionary only once.
			binaryData.Add( StreamId, Data );
		}

		public override void SetBinaryData( System.Collections.Generic.Dictionary<Guid, byte[]> binaryData )
		{
			//if it has a set stream id, use that instead
			if( StreamId == Guid.Empty )
				return;
                
			if (binaryData == null)
				return;

            //if we don't have data, return.
			if( !binaryData.ContainsKey( StreamId ) )
				return;

			Data = binaryData[ StreamId ];
			StreamId = Guid.Empty;
		}
	}
}
