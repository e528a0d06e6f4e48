/*
 * Holds binary content in memory as a trinket and lets it travel either inline as Base64 or
 * separately. While StreamId is empty the bytes are serialized through DataBase64.
 * TurnOffBinaryToStringConvertion gives the trinket a fresh StreamId, after which DataBase64
 * serializes as empty and GetBinaryData copies the bytes into a shared dictionary under that id.
 * On the receiving side SetBinaryData takes the bytes back from the dictionary and clears
 * StreamId, returning to inline mode.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Connector.Data
{
	[Serializable]
	[XmlInclude(typeof(TextStreamTrinket))]
	[JsonObject(MemberSerialization.OptIn)]
	public class BufferedBinaryStreamTrinket : BinaryStreamTrinket
	{
		[JsonProperty("StreamId")]
		public Guid StreamId { get; set; }

		/// <summary>
		/// Serialized only through DataBase64, since JSON is opt-in and XML ignores this property.
		/// </summary>
		[XmlIgnore]
		public byte[] Data { get; set; }

		[XmlElement("Data")]
		[JsonProperty("DataBase64")]
		public string DataBase64
		{
			get
			{
				return StreamId == Guid.Empty ? Convert.ToBase64String(Data) : string.Empty;
			}
			set
			{
				// An empty string decodes to an empty array, so a trinket sent out of band
				// deserializes with no bytes until SetBinaryData runs.
				Data = Convert.FromBase64String(value);
			}
		}

		public BufferedBinaryStreamTrinket()
		{
			Data = new byte[0];
			StreamId = Guid.Empty;
		}

		public BufferedBinaryStreamTrinket(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(BINARY_DATA);
			}

			Data = data;
			StreamId = Guid.Empty;
		}

		public override Stream GetStream()
		{
			return new MemoryStream(Data);
		}

		public override object ToNativeType()
		{
			return Data;
		}

		public override bool Equals(object obj)
		{
			var i = obj as BufferedBinaryStreamTrinket;
			return i != null && Data.Length == i.Data.Length && Data.SequenceEqual(i.Data) && FileName == i.FileName && MimeType == i.MimeType;
		}

		public override int GetHashCode()
		{
			// XOR of up to the first 32 bytes into one byte, so equal data always gives equal
			// hashes; an empty array gives 0.
			return Data == null
				? base.GetHashCode()
				: Data.Take(Math.Min(Data.Count(), 32)).Aggregate((byte)0, (x, y) => (byte)(x ^ y));
		}

		public override int CompareTo(object obj)
		{
			if (obj is BufferedBinaryStreamTrinket)
			{
				return CompareTo(Data, ((BufferedBinaryStreamTrinket)obj).Data);
			}
			if (obj is IEnumerable<byte>)
			{
				return CompareTo(Data, obj as IEnumerable<byte>);
			}
			// Null compares like an empty trinket.
			return obj == null ? CompareTo(new BufferedBinaryStreamTrinket()) : base.CompareTo(obj);
		}

		public override void TurnOffBinaryToStringConvertion()
		{
			StreamId = Guid.NewGuid();
		}

		public override void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			if (StreamId == Guid.Empty || binaryData == null)
			{
				return;
			}
			// Dictionary.Add throws if this id is already present, so one trinket cannot add into
			// the same dictionary twice.
			binaryData.Add(StreamId, Data);
		}

		public override void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
		{
			if (StreamId == Guid.Empty || binaryData == null || !binaryData.ContainsKey(StreamId))
			{
				return;
			}
			Data = binaryData[StreamId];
			StreamId = Guid.Empty;
		}
	}
}
